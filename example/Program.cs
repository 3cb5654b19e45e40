/*
 * A command-line sample that does the engine's start-up by hand (settings, Awake, Initialize),
 * then picks one action by its arguments. That action saves, loads, deletes or decodes a
 * SampleRecord through the SaveDataManager singleton.
 */
using System.Reflection;
using Common.SaveDataManagement;
using UnityEngine;

// The engine's part: create the component, fill its serialized settings, call Awake.
var manager = new SaveDataManager();
// The settings field is non-public, so reflection fills it as the engine would; if the field were
// renamed, GetField would give null and this line would throw.
typeof(SaveDataManager).GetField("_setting", BindingFlags.NonPublic | BindingFlags.Instance)
    .SetValue(manager, new SaveDataSettings { AESiv = "exampleiv", AESkey = "examplekey" });
manager.Awake();
await SaveDataManager.Instance.Initialize();

switch (args)
{
    case ["save", var file, var name, var level]:
        // int.Parse throws when the level is not a whole number.
        SaveDataManager.Instance.Save(file, new SampleRecord { Name = name, Level = int.Parse(level) });
        break;
    case ["load", var file]:
        Print(await SaveDataManager.Instance.Load<SampleRecord>(file));
        break;
    case ["delete", var file]:
        SaveDataManager.Instance.Delete(file);
        break;
    case ["deserialize", var text]:
        Print(SaveDataManager.Instance.Deserialize<SampleRecord>(text));
        break;
    // Any other shape ends here with exit code 1, for example "load" with no file or "save" with a
    // missing level.
    default:
        Console.Error.WriteLine("usage: save <file> <name> <level> | load <file> | delete <file> | deserialize <text>");
        return 1;
}
return 0;

static void Print(SampleRecord record) => Console.WriteLine(record == null ? "no record" : JsonUtility.ToJson(record));

class SampleRecord : ISaveData
{
    public string Name;
    public int Level;
    public int Version;

    public void OnBeforeSerialize() => Version = 1;
    public void OnAfterDeserialize() { }
}
