/*
 * Lets each MonoBehaviour type T reach one scene instance, found on first access and cached, with
 * an error logged when none exists.
 */
using UnityEngine;

namespace Utils {
    public class Singleton<T>: MonoBehaviour where T : MonoBehaviour
    {
        protected static T instance;

        public static T Instance
        {
            get
            {
                // The cache stays null after a failed search, so later accesses search again.
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));

                    if (instance == null)
                    {
                        Debug.LogError("An instance of " + typeof(T) +
                            " is needed in the scene, but there is none.");
                    }
                }

                return instance;
            }
        }
    }
}
