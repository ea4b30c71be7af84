// Stand-in for the behaviour tree runtime (BehaviorDesigner.Runtime), a third-party engine asset
// that no registry serves: tasks, shared variables, the composite and decorator tasks that the
// host's trees use, and a BehaviorTree component that ticks its tree while enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [Serializable]
    public abstract class Task
    {
        internal BehaviorTree owner;
        internal bool running;

        public GameObject gameObject => owner.gameObject;
        public Transform transform => owner.transform;
        public T GetComponent<T>() => owner.GetComponent<T>();

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
        public virtual void OnReset() { }

        internal virtual IEnumerable<Task> children => Enumerable.Empty<Task>();

        /// <summary>OnStart when the task starts, OnUpdate each tick while it runs, OnEnd when it finishes.</summary>
        internal TaskStatus Tick()
        {
            if (!running)
            {
                running = true;
                OnStart();
            }
            var status = OnUpdate();
            if (status != TaskStatus.Running)
            {
                running = false;
                OnEnd();
            }
            return status;
        }

        internal void Abort()
        {
            foreach (var c in children) c.Abort();
            if (running)
            {
                running = false;
                OnEnd();
            }
        }
    }

    [Serializable] public abstract class Action : Task { }
    [Serializable] public abstract class Conditional : Task { }

    [Serializable]
    public abstract class Composite : Task
    {
        public List<Task> tasks = new List<Task>();
        internal override IEnumerable<Task> children => tasks;
    }

    /// <summary>Runs its children in order until one fails.</summary>
    [Serializable]
    public class Sequence : Composite
    {
        private int current;
        public override void OnStart() { current = 0; }
        public override TaskStatus OnUpdate()
        {
            while (current < tasks.Count)
            {
                var status = tasks[current].Tick();
                if (status != TaskStatus.Success) return status;
                current++;
            }
            return TaskStatus.Success;
        }
    }

    /// <summary>Runs its children in order until one succeeds.</summary>
    [Serializable]
    public class Selector : Composite
    {
        private int current;
        public override void OnStart() { current = 0; }
        public override TaskStatus OnUpdate()
        {
            while (current < tasks.Count)
            {
                var status = tasks[current].Tick();
                if (status != TaskStatus.Failure) return status;
                current++;
            }
            return TaskStatus.Failure;
        }
    }

    /// <summary>Ticks all its children together: fails as soon as one fails, succeeds when all have.</summary>
    [Serializable]
    public class Parallel : Composite
    {
        private TaskStatus[] results;
        public override void OnStart() { results = new TaskStatus[tasks.Count]; }
        public override TaskStatus OnUpdate()
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                if (results[i] == TaskStatus.Success) continue;
                results[i] = tasks[i].Tick();
                if (results[i] == TaskStatus.Failure)
                {
                    foreach (var t in tasks) t.Abort();
                    return TaskStatus.Failure;
                }
            }
            return results.All(r => r == TaskStatus.Success) ? TaskStatus.Success : TaskStatus.Running;
        }
    }

    [Serializable]
    public abstract class Decorator : Task
    {
        public Task child;
        internal override IEnumerable<Task> children => new[] { child };
    }

    /// <summary>Swaps its child's success and failure.</summary>
    [Serializable]
    public class Inverter : Decorator
    {
        public override TaskStatus OnUpdate()
        {
            var status = child.Tick();
            return status == TaskStatus.Success ? TaskStatus.Failure : status == TaskStatus.Failure ? TaskStatus.Success : status;
        }
    }

    /// <summary>Runs its child again after it finishes, one run a tick, forever or a number of times.</summary>
    [Serializable]
    public class Repeater : Decorator
    {
        public SharedInt count = 0;
        public bool repeatForever = true;
        private int runs;
        public override void OnStart() { runs = 0; }
        public override TaskStatus OnUpdate()
        {
            if (child.Tick() != TaskStatus.Running) runs++;
            return !repeatForever && runs >= count.Value ? TaskStatus.Success : TaskStatus.Running;
        }
    }

    /// <summary>Succeeds after waitTime seconds.</summary>
    [Serializable]
    public class Wait : Action
    {
        public SharedFloat waitTime = 1f;
        private float startTime;
        public override void OnStart() { startTime = Time.time; }
        public override TaskStatus OnUpdate() => Time.time - startTime >= waitTime.Value ? TaskStatus.Success : TaskStatus.Running;
    }
}

namespace BehaviorDesigner.Runtime
{
    using BehaviorDesigner.Runtime.Tasks;

    [Serializable]
    public abstract class SharedVariable
    {
        public string name;
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] private T mValue;
        public T Value { get => mValue; set => mValue = value; }
        public override object GetValue() => mValue;
        public override void SetValue(object value) { mValue = (T)value; }
    }

    [Serializable] public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) => new SharedFloat { Value = value }; }
    [Serializable] public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int value) => new SharedInt { Value = value }; }
    [Serializable] public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject value) => new SharedGameObject { Value = value }; }

    /// <summary>
    /// Holds a tree of tasks and its named variables. While enabled it ticks the tree in Update and
    /// starts it again from the root once it completes; disabling stops the running tasks.
    /// </summary>
    public class BehaviorTree : MonoBehaviour
    {
        public Task rootTask;
        public List<SharedVariable> variables = new List<SharedVariable>();
        private bool tasksAwoken;

        public SharedVariable GetVariable(string name) => variables.FirstOrDefault(v => v.name == name);

        public void SetVariable(string name, SharedVariable value)
        {
            var existing = GetVariable(name);
            if (existing != null) existing.SetValue(value.GetValue());
            else { value.name = name; variables.Add(value); }
        }

        private static IEnumerable<Task> All(Task task) => task == null ? Enumerable.Empty<Task>() : new[] { task }.Concat(task.children.SelectMany(All));

        /// <summary>
        /// The tree is ticked from this component's Update, and once the root returns Success or
        /// Failure, the next Update starts it over through OnStart. Behavior Designer restarts a
        /// finished tree only when restartWhenComplete is set.
        /// </summary>
        private void Update()
        {
            if (rootTask == null) return;
            if (!tasksAwoken)
            {
                tasksAwoken = true;
                foreach (var t in All(rootTask)) t.owner = this;
                foreach (var t in All(rootTask)) t.OnAwake();
            }
            rootTask.Tick();
        }

        private void OnDisable()
        {
            rootTask?.Abort();
        }
    }
}
