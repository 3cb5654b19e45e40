/*
 * xUnit tests that drive SaveDataManager through the engine's start-up order against a temporary
 * folder for each test. They cover saving and loading with both serialization hooks, and null
 * results for missing, damaged or wrong-key files. They also cover repeated deletes, decoding a
 * file's text directly, and moving a top-level legacy file into the save folder. Each test
 * instance points persistentDataPath at its own directory and deletes that directory in Dispose.
 */
using System.Reflection;
using Common.SaveDataManagement;
using UnityEngine;
using Xunit;

// One class: SaveDataManager.Instance and Application.persistentDataPath are static.
public class SaveDataManagerTests : IDisposable
{
    public class Record : ISaveData
    {
        public string Name;
        public int Version;
        /// <summary>
        /// OnAfterDeserialize is the only thing that sets this field, so true proves that hook ran
        /// on load.
        /// </summary>
        public bool Loaded;

        /// <summary>
        /// A new record has Version 0, so a 2 after loading shows this hook ran before writing.
        /// </summary>
        public void OnBeforeSerialize() => Version = 2;
        public void OnAfterDeserialize() => Loaded = true;
    }

    /// <summary>
    /// xUnit builds one instance per test, so each test gets its own fresh directory.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;

    public SaveDataManagerTests() => Application.persistentDataPath = _root;

    public void Dispose() => Directory.Delete(_root, true);

    // Joined as the engine joins it: serialized settings, Awake, then Initialize.
    private static async Task<SaveDataManager> Start(string key = "key")
    {
        var manager = new SaveDataManager();
        // Each call makes a new manager, and its Awake replaces Instance, so calling Start again
        // swaps the singleton and its key.
        typeof(SaveDataManager).GetField("_setting", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(manager, new SaveDataSettings { AESiv = "iv", AESkey = key });
        manager.Awake();
        await SaveDataManager.Instance.Initialize();
        return SaveDataManager.Instance;
    }

    /// <summary>
    /// Single throws unless exactly one file exists anywhere under the root, so every caller also
    /// asserts that one save makes one file.
    /// </summary>
    private string SavedFile() => Directory.GetFiles(_root, "*", SearchOption.AllDirectories).Single();

    [Fact]
    public async Task SaveThenLoad_GivesRecordBackWithHooks_AndHidesNameAndJson()
    {
        var manager = await Start();
        manager.Save("slot", new Record { Name = "Alice" });
        // Saving null under the same name must leave Alice's file readable, as the load below
        // shows.
        manager.Save<Record>("slot", null);

        // The stored name is not the slot name, and the content does not show the JSON field
        // value.
        Assert.NotEqual("slot", Path.GetFileName(SavedFile()));
        Assert.DoesNotContain("Alice", File.ReadAllText(SavedFile()));
        var loaded = await manager.Load<Record>("slot");
        Assert.Equal(("Alice", 2, true), (loaded.Name, loaded.Version, loaded.Loaded));
    }

    [Fact]
    public async Task MissingAndDamagedFiles_LoadAsNull()
    {
        var manager = await Start();
        Assert.Null(await manager.Load<Record>("slot"));

        manager.Save("slot", new Record { Name = "Alice" });
        // Plain text that is not valid saved data must load as null rather than throw.
        File.WriteAllText(SavedFile(), "damaged");
        Assert.Null(await manager.Load<Record>("slot"));
    }

    [Fact]
    public async Task Delete_RemovesFile_AndSecondDeleteIsHarmless()
    {
        var manager = await Start();
        manager.Save("slot", new Record { Name = "Alice" });
        manager.Delete("slot");
        // The second delete finds no file and must not throw.
        manager.Delete("slot");

        Assert.Empty(Directory.GetFiles(_root, "*", SearchOption.AllDirectories));
        Assert.Null(await manager.Load<Record>("slot"));
    }

    [Fact]
    public async Task Deserialize_OfSavedFileText_GivesRecord()
    {
        var manager = await Start();
        manager.Save("slot", new Record { Name = "Alice" });

        Assert.Equal("Alice", manager.Deserialize<Record>(File.ReadAllText(SavedFile())).Name);
    }

    [Fact]
    public async Task FileSavedWithOneKey_IsNullUnderAnother()
    {
        (await Start("one")).Save("slot", new Record { Name = "Alice" });
        var text = File.ReadAllText(SavedFile());

        // Same IV, different key: both the file and its raw text must give null.
        var other = await Start("other");
        Assert.Null(await other.Load<Record>("slot"));
        Assert.Null(other.Deserialize<Record>(text));
    }

    [Fact]
    public async Task LegacyFile_MovesIntoEmptySaveFolderOnly()
    {
        var manager = await Start();
        manager.Save("SoulData0", new Record { Name = "Alice" });
        var text = File.ReadAllText(SavedFile());
        manager.Delete("SoulData0");
        // The saved text is put back as a plain file at the root under the legacy name.
        File.WriteAllText(Path.Combine(_root, "SoulData0"), text);

        // Initialize on a fresh start moves the root file into the empty save folder, so it loads
        // and is gone from the root.
        manager = await Start();
        Assert.Equal("Alice", (await manager.Load<Record>("SoulData0")).Name);
        Assert.False(File.Exists(Path.Combine(_root, "SoulData0")));

        // The save folder now already holds a file, so this second legacy file must stay where it
        // is.
        File.WriteAllText(Path.Combine(_root, "SoulData1"), text);
        await Start();
        Assert.True(File.Exists(Path.Combine(_root, "SoulData1")));
    }
}
