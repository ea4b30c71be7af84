/*
 * Lazily supplies one component of type T through main: the first read takes an existing T from
 * the scene or creates a new GameObject carrying T, and stores it statically. Awake keeps the
 * object across scene loads. After any instance is destroyed, main stops searching or creating and
 * returns null.
 */
using UnityEngine;

namespace Core
{
    public class Singleton<T> : BaseGameEntity where T : MonoBehaviour
    {
        /// <summary>
        /// Static fields are separate for each closed type T.
        /// </summary>
        private static T instance;

        private static object locker = new object();

        private static bool applicationIsQuitting = false;

        #region Publics

        public static T main
        {
            get
            {
                lock (locker)
                {
                    if (instance == null && !applicationIsQuitting)
                    {
                        // Takes the first match; any other T objects found are left as they are.
                        var tempArray = FindObjectsOfType(typeof(T)) as T[];
                        if (tempArray != null && tempArray.Length > 0)
                        {
                            instance = tempArray[0];
                        }
                        else
                        {
                            // Passing typeof(T) to the GameObject constructor adds the component
                            // at creation, so GetComponent finds it.
                            GameObject singleton = new GameObject(typeof(T).Name, typeof(T));
                            instance = singleton.GetComponent<T>();
                        }
                    }
                    return instance;
                }
            }
        }

        #endregion

        protected virtual void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        protected virtual void OnDestroy()
        {
            // Set on every destroy, not only at quit, so after one instance is destroyed main
            // returns null for the rest of the run.
            applicationIsQuitting = true;
            instance = null;
        }
    }
}
