/*
 * Stores save data as files under a SaveData folder in Unity's persistent data path, one file per
 * name. Both the name and the contents are AES-encrypted with the shared settings. Initialize must
 * finish before the other calls, since it creates the folder. When the folder is empty, it also
 * moves files from the older root-level layout into it.
 */
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Common.SaveDataManagement
{
    /// <summary>
    /// PCのセーブデータを制御する
    /// </summary>
    internal class PCSaveDataController : SaveDataControllerBase
    {
        //ディレクトリ。Persistent直下のSaveData
        private static string DirectoryPath => Application.persistentDataPath + "/SaveData/";

        internal PCSaveDataController(SaveDataSettings setting) : base(setting)
        {

        }

        internal override async UniTask Initialize()
        {
            await base.Initialize();
            //初期化、存在しなければディレクトリ作成
            if (!Directory.Exists(DirectoryPath))
                Directory.CreateDirectory(DirectoryPath);

            //セーブデータの復旧
            RecoveryLegacySaveData();
        }

        internal override void Save<T>(string fileName, T saveData)
        {
            var saveString = Serialize(saveData);
            // A StreamWriter opened on a path overwrites any existing file, and disposing it at
            // the end of the method flushes the text.
            using var sw = new StreamWriter(GetFileFullPath(fileName));
            sw.Write(saveString);

        }

        internal override UniTask<T> Load<T>(string fileName)
        {
            var filePath = GetFileFullPath(fileName);
            // A missing file returns a default task rather than throwing, so the manager gets no
            // data instead of an exception.
            if (!File.Exists(filePath))
                return default;

            string saveString;
            using (var sr = new StreamReader(filePath))
                saveString = sr.ReadToEnd();

            // Reading is synchronous, and the result is wrapped in an already completed task.
            // Contents that cannot be decrypted or parsed come back as default from Deserialize.
            return new UniTask<T>(Deserialize<T>(saveString));
        }


        internal override void Delete(string fileName)
        {
            // Deleting a name that has no file does nothing.
            if (!File.Exists(GetFileFullPath(fileName)))
                return;

            File.Delete(GetFileFullPath(fileName));
        }

        internal override bool Exists(string fileName)
            => File.Exists(GetFileFullPath(fileName));

        private string GetFileFullPath(string fileName)
        {
            // Lookups only work if encrypting the same name with the same IV and key gives the
            // same result, so changing either setting leaves earlier files unreachable.
            var fileNameEncrypted = AESCryption.Encrypt(fileName, setting.AESiv, setting.AESkey);
            return Path.Combine(DirectoryPath, fileNameEncrypted);
        }

        private void RecoveryLegacySaveData()
        {
            // Migration is skipped once the folder has any entry, so it only runs on a fresh
            // folder and leaves current saves alone.
            if (Directory.EnumerateFileSystemEntries(DirectoryPath).Any())
                return;

            var legacyFileNames = new string[]{
                "SoulData0", "SoulData1", "SoulData2", "SoulData3", "SoulData9",
            };

            foreach (var fileName in legacyFileNames)
            {
                // Legacy files sit directly under the persistent data path with plain names. Each
                // one found is moved to its encrypted path, so later loads by the same plain name
                // find it.
                var legacyFilePath = Path.Combine(Application.persistentDataPath, fileName);
                if (File.Exists(legacyFilePath))
                    File.Move(legacyFilePath, GetFileFullPath(fileName));
            }
        }


    }
}
