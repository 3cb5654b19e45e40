/*
 * Holds the AES IV and key strings used for save encryption.
 */
using UnityEngine;

namespace Common.SaveDataManagement
{
    public class SaveDataSettings : ScriptableObject
    {
        //アルファベットのみ
        public string AESiv = "";
        public string AESkey = "";
    }
}
