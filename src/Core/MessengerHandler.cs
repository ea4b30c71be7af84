#region Using

using System;
using System.Linq;

#endregion

namespace Core
{
    /// <summary>
    /// Инструмент для обмена событиями
    /// </summary>
	public abstract class MessengerHandler
    {
        #region Protected

        #region Notify

        protected void Notify(string eventName)
        {
            Messenger.Broadcast(eventName, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        protected void Notify<T1>(string eventName, T1 arg1)
        {
            Messenger<T1>.Broadcast(eventName, arg1, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        protected void Notify<T1, T2>(string eventName, T1 arg1, T2 arg2)
        {
            Messenger<T1, T2>.Broadcast(eventName, arg1, arg2, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        protected void Notify<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3)
        {
            Messenger<T1, T2, T3>.Broadcast(eventName, arg1, arg2, arg3, MessengerMode.DONT_REQUIRE_LISTENER);
        } 

        #endregion

        #region ListenTo

        protected void ListenTo(string eventName, Action handler)
        {
            Messenger.AddListener(eventName, handler);
        }

        protected void ListenTo<T1>(string eventName, Action<T1> handler)
        {
            Messenger<T1>.AddListener(eventName, handler);
        }

        protected void ListenTo<T1, T2>(string eventName, Action<T1, T2> handler)
        {
            Messenger<T1, T2>.AddListener(eventName, handler);
        }

        protected void ListenTo<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler)
        {
            Messenger<T1, T2, T3>.AddListener(eventName, handler);
        } 

        #endregion

        #region Ignore

        protected void Ignore(string eventName, Action handler)
        {
            Messenger.RemoveListener(eventName, handler);
        }

        protected void Ignore<T1>(string eventName, Action<T1> handler)
        {
            Messenger<T1>.RemoveListener(eventName, handler);
        }

        protected void Ignore<T1, T2>(string eventName, Action<T1, T2> handler)
        {
            Messenger<T1, T2>.RemoveListener(eventName, handler);
        }

        protected void Ignore<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler)
        {
            Messenger<T1, T2, T3>.RemoveListener(eventName, handler);
        } 

        #endregion

        #endregion
    }

    /// <summary>
    /// Менеджер для обмена событиями
    /// </summary>
    public static class Messenger
    {
        #region AddRemove

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener(string eventType, Action handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener(string eventType, Action handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        #endregion

        #region Broadcast

        /// <summary>
        /// Бродкаст события
        /// </summary>
        public static void Broadcast(string eventType)
        {
            Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
        {
            Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события
        /// </summary>
        public static void Broadcast(string eventType, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action[] invocations = MessengerInternal.GetInvocationList<Action>(eventType, mode);
            foreach (Action del in invocations)
            {
                del();
            }
        }

        ///<summary>
        ///Бродкаст события и получения возвртащаемого значения
        ///В случае если слушателей больше одного посылка сообщения будет сразу для всех, а значение будет возвращено по очереди, одно за одним
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Func<TReturn>[] invocations = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType, mode);
            var result = invocations.Select(del => del()).Cast<TReturn>();
            foreach (TReturn returnObject in result)
            {
                returnCall(returnObject);
            }
        } 

        #endregion
    }

    /// <summary>
    ///  Менеджер для обмена событиями и передачи параметров
    /// </summary>
    public static class Messenger<T>
    {
        #region AddRemove

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener(string eventType, Action<T> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события 
        /// </summary>
        public static void RemoveListener(string eventType, Action<T> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        #endregion

        #region Broadcast

        /// <summary>
        /// Бродкаст события с передачей параметра
        /// </summary>
        public static void Broadcast(string eventType, T arg1)
        {
            Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события с передачей параметра
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall)
        {
            Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события с передачей параметра
        /// </summary>
        public static void Broadcast(string eventType, T arg1, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action<T>[] invocations = MessengerInternal.GetInvocationList<Action<T>>(eventType, mode);
            foreach (Action<T> del in invocations)
            {
                del(arg1);
            }
        }

        ///<summary>
        ///Бродкаст события с передачей параметра и получения возвратщаемого значения
        ///В случае если слушателей больше одного посылка сообщения будет сразу для всех, а значение будет возвращено по очереди, одно за одним
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Func<T, TReturn>[] invocations = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType, mode);
            var result = invocations.Select(del => del(arg1)).Cast<TReturn>();
            foreach (TReturn returnObject in result)
            {
                returnCall(returnObject);
            }
        } 

        #endregion
    }

    /// <summary>
    /// Менеджер для обмена событиями и передачи параметров
    /// </summary>
    public static class Messenger<T, U>
    {
        #region AddRemove

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener(string eventType, Action<T, U> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener(string eventType, Action<T, U> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        #endregion

        #region Broadcast

        /// <summary>
        /// Бродкаст события с передачей параметров
        /// </summary>
        public static void Broadcast(string eventType, T arg1, U arg2)
        {
            Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события с передачей параметров
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall)
        {
            Broadcast(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события с передачей параметров
        /// </summary>
        public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action<T, U>[] invocations = MessengerInternal.GetInvocationList<Action<T, U>>(eventType, mode);
            foreach (Action<T, U> del in invocations)
            {
                del(arg1, arg2);
            }
        }

        ///<summary>
        ///Бродкаст события с передачей параметров и получения возвращаемого значения
        ///В случае если слушателей больше одного посылка сообщения будет сразу для всех, а значение будет возвращено по очереди, одно за одним
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Func<T, U, TReturn>[] invocations = MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType, mode);
            var result = invocations.Select(del => del(arg1, arg2)).Cast<TReturn>();
            foreach (TReturn returnObject in result)
            {
                returnCall(returnObject);
            }
        } 

        #endregion
    }

    /// <summary>
    /// Менеджер для обмена событиями и передачи параметров
    /// </summary>
    public static class Messenger<T, U, V>
    {
        #region AddRemove

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener(string eventType, Action<T, U, V> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Подписаться на событие с указанием метода, который будет вызван когда произойдет указанное событие
        /// </summary>
        public static void AddListener<TReturn>(string eventType, Func<T, U, V, TReturn> handler)
        {
            MessengerInternal.AddListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener(string eventType, Action<T, U, V> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        /// <summary>
        /// Отписаться от события
        /// </summary>
        public static void RemoveListener<TReturn>(string eventType, Func<T, U, V, TReturn> handler)
        {
            MessengerInternal.RemoveListener(eventType, handler);
        }

        #endregion

        #region Broadcast

        /// <summary>
        /// Бродкаст события с передачей параметров
        /// </summary>
        public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
        {
            Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события с передачей параметров
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall)
        {
            Broadcast(eventType, arg1, arg2, arg3, returnCall, MessengerInternal.DEFAULT_MODE);
        }

        /// <summary>
        /// Бродкаст события с передачей параметров
        /// </summary>
        public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Action<T, U, V>[] invocations = MessengerInternal.GetInvocationList<Action<T, U, V>>(eventType, mode);
            foreach (Action<T, U, V> del in invocations)
            {
                del(arg1, arg2, arg3);
            }
        }

        ///<summary>
        ///Бродкаст события с передачей параметров и получения возвращаемого значения
        ///В случае если слушателей больше одного посылка сообщения будет сразу для всех, а значение будет возвращено по очереди, одно за одним
        /// </summary>
        public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall, MessengerMode mode)
        {
            MessengerInternal.OnBroadcasting(eventType, mode);
            Func<T, U, V, TReturn>[] invocations = MessengerInternal.GetInvocationList<Func<T, U, V, TReturn>>(eventType, mode);
            var result = invocations.Select(del => del(arg1, arg2, arg3)).Cast<TReturn>();
            foreach (TReturn returnObject in result)
            {
                returnCall(returnObject);
            }
        }

        #endregion
    }
}
