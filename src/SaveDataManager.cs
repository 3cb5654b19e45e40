/*
 * Unity component that gives game code a single place to save, load and delete save objects by
 * name, passing the storage work to the PC file controller built in Awake. Callers should await
 * Initialize before saving or loading. The ISaveData hooks run here: before each save and after
 * each load that returns data.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Common.SaveDataManagement
{
    /// <summary>
    /// A negative execution order runs this Awake before scripts at the default order, so the
    /// controller already exists when their Awake runs.
    /// </summary>
    [DefaultExecutionOrder(-5)]
    public class SaveDataManager : SingletonMonoBehaviour<SaveDataManager>
    {
        [SerializeField]
        private SaveDataSettings _setting;

        private SaveDataControllerBase _controller;

        public override void Awake()
        {
            Debug.Log("sdawake00");
            base.Awake();
            // The controller is created after the base Awake, but Initialize must still be awaited
            // before saving or loading.
            _controller = new PCSaveDataController(_setting);
        }

        public async UniTask Initialize()
        {
            Debug.Log(_controller.ToString());
            await _controller.Initialize();
            Debug.Log("=>initalized");
        }

        /// <summary>
        /// セーブデータを保存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName">ファイル名</param>
        /// <param name="saveData">セーブデータ</param>
        public void Save<T>(string fileName, T saveData) where T : ISaveData
        {
            // A null object is ignored, so nothing is written and no hook runs.
            if (saveData == null)
                return;

            //セーブデータにバージョン情報を挿入
            saveData.OnBeforeSerialize();

            _controller.Save(fileName, saveData);
        }

        /// <summary>
        /// セーブデータを読み込み
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName">ファイル名</param>
        /// <returns></returns>
        public async UniTask<T> Load<T>(string fileName) where T : ISaveData, new()
        {
            // A missing or unreadable file gives null or default here rather than an exception.
            var loadedData = await _controller.Load<T>(fileName);

            // The after-load hook only runs when data was actually read.
            if (loadedData != null)
                loadedData.OnAfterDeserialize();

            return loadedData;
        }

        /// <summary>
        /// セーブデータを削除
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public void Delete(string fileName)
        {
            Debug.Log("=>Delete 00" + fileName);
            Debug.Log("=>_controller" + _controller.ToString());
            _controller.Delete(fileName);
            Debug.Log("=>Delete 01" + fileName);
        }

        /// <summary>
        /// セーブデータが存在するか。非推奨なのでLoadメソッドを呼び出してnullチェックしてください
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [System.Obsolete("諸事情により非推奨となります。代わりにLoadメソッドを呼び出してnullチェックしてください", true)]
        public bool Exist(string fileName)
        {
            return _controller.Exists(fileName);
        }

        /// <summary>
        /// UDPデータから読み込む用
        /// </summary>
        public T Deserialize<T>(string str) where T : ISaveData, new()
        {
            // Uses the same decryption and parsing as Load but does not call OnAfterDeserialize,
            // so callers must run that hook themselves if they need it.
            return _controller.Deserialize<T>(str);
        }
    }
}
