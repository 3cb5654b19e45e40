/*
 * Makes each Awake publish its object as T's static Instance; the latest Awake wins, and Instance
 * is null before any Awake.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Awakeで自身をInstanceにするMonoBehaviour
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        public static T Instance { get; private set; }

        public virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
