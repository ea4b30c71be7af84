/*
 * A fixed-capacity pool of Unity components kept as a stack inside an array: the first
 * totalUnusedObjects slots hold the objects available. Subclasses decide how the array gets
 * filled, either all at once or through an AsyncTask that adds createTotalObjectsAtOnce objects
 * per DoTask call until size objects exist. Every added object passes through Setup. GetObject
 * pops from the top and returns null when empty; ReturnObject pushes back and drops the object
 * when the array is full.
 */
#region Using

using UnityEngine;

#endregion

namespace Core
{
    public abstract class ObjectsPool<T> where T : MonoBehaviour
    {
        #region private

        /// <summary>
        /// Slots at or above totalUnusedObjects can still reference objects already handed out.
        /// </summary>
        private T[] objects;

        /// <summary>
        /// Serves both as the count of available objects and as the index of the next free slot.
        /// </summary>
        private int totalUnusedObjects;

        #endregion

        #region Property

        /// <summary>
        /// Reports available objects, not capacity; capacity is size.
        /// </summary>
        public int totalElementInPool { get { return totalUnusedObjects; } }

        public int size { get { return objects.Length; } }

        #endregion

        #region Протектед

        protected abstract void Setup(T obj);

        protected void AddObject(T obj)
        {
            // Writes, then advances; calling it when totalUnusedObjects already equals size throws
            // IndexOutOfRangeException.
            objects[totalUnusedObjects++] = obj;
            Setup(obj);
        } 

        #endregion

		#region Constructor

        public ObjectsPool(int size)
        {
            objects = new T[size];
			totalUnusedObjects = 0;
        } 

		#endregion

		#region Публичные

        public abstract void Fill(T prefab);

        public abstract void FillWithRandom(T[] prefabs);

        public T GetObject()
        {
            if (totalUnusedObjects == 0)
            {
                return null;
            }                        
            // Pre-decrement: with 3 available it returns objects[2] and leaves 2.
            return objects[--totalUnusedObjects];
        }

    	public void ReturnObject(T obj)
        {
			// Nothing checks whether obj came from this pool or is already in it, so returning one
			// object twice stores it twice.
			if(totalUnusedObjects == objects.Length)
			{
				//пул заполнен
				return;
			}

            objects[totalUnusedObjects++] = obj;
        }
		#endregion

    }

    public abstract class ObjectsPoolWithImmediateFill<T> : ObjectsPool<T> where T : MonoBehaviour
    {
        #region Constructor

        public ObjectsPoolWithImmediateFill(int size) : base(size)
        {            
        } 
        #endregion

		#region Публичные

        public override void Fill(T prefab)
        {
            // Adds exactly size objects, so it expects the pool to start empty.
            for (int i = 0; i < size; i++)
            {
                AddObject(Object.Instantiate(prefab));
            }
        }

        public override void FillWithRandom(T[] prefabs)
        {
            for (int i = 0; i < size; i++)
            {
                // The integer Random.Range excludes the upper bound, so any prefab index can be
                // picked; an empty array gives index 0 and an IndexOutOfRangeException.
                int randomIndex = Random.Range(0, prefabs.Length);
                AddObject(Object.Instantiate(prefabs[randomIndex]));
            }
        } 
		#endregion

    }

    public abstract class ObjectsPoolWithDelayedFill<T> : ObjectsPool<T> where T : MonoBehaviour
    {

        #region private

        /// <summary>
        /// How many objects a single DoTask call may create.
        /// </summary>
        private int createTotalObjectsAtOnce;

        private PoolFillAsyncTask fillTask;


        /// <summary>
        /// Each DoTask call adds up to createTotalObjectsAtOnce objects; completed becomes true on
        /// cancel or once this task has created size objects.
        /// </summary>
        abstract class PoolFillAsyncTask: AsyncTask
        {
            #region private

            private ObjectsPoolWithDelayedFill<T> pool;

            private int totalCreatedObjects;

            private bool cancelled;
            #endregion

			#region Протектед

            protected abstract T InstantiateObject();

			#endregion

            #region Constructor

            protected PoolFillAsyncTask(ObjectsPoolWithDelayedFill<T> pool)
            {
                this.pool = pool;
            } 

            #endregion

			#region Публичные

            public void Cancel()
            {
                cancelled = true;
            }

            #endregion

            #region Переопределенные

            protected override void DoTask()
            {
                if (!cancelled)
                {
                    // The completed check inside the loop trims the last batch; e.g. size 5 with 2
                    // at once adds 2, 2, then 1.
                    for (int i = 0; i < pool.createTotalObjectsAtOnce && !completed; i++)
                    {
                        pool.AddObject(InstantiateObject());
                        totalCreatedObjects++;
                    }
                }
            }

            /// <summary>
            /// Counts only objects this task made, so the pool is exactly full at completion only
            /// if it started empty.
            /// </summary>
            protected override bool completed { get { return cancelled || totalCreatedObjects == pool.size; } } 
            #endregion
        }


        class FillAsyncTask : PoolFillAsyncTask
        {
            #region private

            private T prefab;

            #endregion
            #region Constructor

            public FillAsyncTask(ObjectsPoolWithDelayedFill<T> pool, T prefab) : base(pool)
            {
                this.prefab = prefab;
            } 
            #endregion
			#region Переопределенные

            protected override T InstantiateObject()
            {
                return Object.Instantiate(prefab);
            } 
			#endregion


        }

        class FillWithRandomAsyncTask : PoolFillAsyncTask
        {
            #region private

            private T[] prefabs;

            #endregion

            #region Constructor

            public FillWithRandomAsyncTask(ObjectsPoolWithDelayedFill<T> pool, T[] prefabs) : base(pool)
            {
                this.prefabs = prefabs;
            }

            #endregion

			#region Переопределенные

            protected override T InstantiateObject()
            {
                int randomIndex = Random.Range(0, prefabs.Length);
                return Object.Instantiate(prefabs[randomIndex]);
            }

			#endregion

        }

        #endregion

        #region Constructor

        public ObjectsPoolWithDelayedFill(int size, int createTotalObjectsAtOnce = 1) : base(size)
        {
            this.createTotalObjectsAtOnce = createTotalObjectsAtOnce;
        } 
        #endregion

		#region Публичные

        public override void Fill(T prefab)
        {
            // A zero-size pool gets no task; a new call replaces fillTask without cancelling the
            // earlier task.
            if (size > 0)
            {
                fillTask = new FillAsyncTask(this, prefab);
            }
        }

        public override void FillWithRandom(T[] prefabs)
        {
            if (size > 0)
            {
                fillTask = new FillWithRandomAsyncTask(this, prefabs);
            }
        }

        public void CancelFill()
        {
            // Does nothing before any Fill or for a zero-size pool; objects already added stay in
            // the pool.
            fillTask?.Cancel();
        } 
		#endregion

    }
}
