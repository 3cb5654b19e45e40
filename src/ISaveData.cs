/*
 * Hooks a save type runs before serialization and after deserialization.
 */
namespace Common.SaveDataManagement
{
    public interface ISaveData
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
