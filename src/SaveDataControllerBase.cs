/*
 * Defines the storage operations a platform controller provides, plus the shared conversion
 * between save objects and stored text. Saving converts to JSON through JsonUtility and then
 * AES-encrypts it with the settings' IV and key; loading reverses both steps.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Common.SaveDataManagement
{
    /// <summary>
    /// セーブデータを制御するBase
    /// </summary>
    internal abstract class SaveDataControllerBase
    {
        protected SaveDataSettings setting { get; }

        internal SaveDataControllerBase(SaveDataSettings setting)
        {
            // A null settings object is replaced by a fresh one, so derived controllers can read
            // setting without a null check.
            this.setting = setting ?? new SaveDataSettings();
        }

        /// <summary>
        /// Does no setup by default; the PC controller overrides this and awaits it first.
        /// </summary>
        internal virtual UniTask Initialize() => UniTask.CompletedTask;
        internal abstract void Save<T>(string fileName, T saveData) where T : ISaveData;
        internal abstract UniTask<T> Load<T>(string fileName) where T : ISaveData, new();
        internal abstract void Delete(string fileName);
        internal abstract bool Exists(string fileName);

        /// <summary>
        /// 保存データの復号とデシリアライズを行う
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal T Deserialize<T>(string str) where T : ISaveData, new()
        {
            // Null or empty input, such as text from an empty file, gives default without
            // attempting decryption.
            if (string.IsNullOrEmpty(str))
                return default;

            try
            {
                string json = AESCryption.Decrypt(str, setting.AESiv, setting.AESkey);
                return JsonUtility.FromJson<T>(json);
            }
            catch (System.Exception e)
            {
                DebugLog.LogError(e);
                return default;
            }
        }

        /// <summary>
        /// セーブ情報のシリアライズと暗号化を行う
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        internal string Serialize<T>(T info) where T : ISaveData
        {
            // A null object is stored as an empty string, which Deserialize turns back into
            // default.
            if (info == null)
                return "";


            return AESCryption.Encrypt(JsonUtility.ToJson(info), setting.AESiv, setting.AESkey);
        }
    }
}
