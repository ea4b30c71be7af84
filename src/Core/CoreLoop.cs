/*
 * Drives plain objects from one Unity Update. Register appends an IUpdatable to a linked list and
 * returns a handle whose Stop removes that exact node. Each frame, registered objects run DoUpdate
 * in registration order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Core
{
	public class CoreLoop : Singleton<CoreLoop>
	{
		public interface IActiveEntity
		{
			void Stop ();
		}
		
		class ActiveEntity : IActiveEntity
		{
			private LinkedListNode<IUpdatable> entityNode;

			public ActiveEntity (LinkedListNode<IUpdatable> node)
			{
				entityNode = node;
			}

			public void Stop ()
			{
				CoreLoop.main.updatableObjects.Remove (entityNode);
			}
		}

		private LinkedList<IUpdatable> updatableObjects = new LinkedList<IUpdatable> ();

		public IActiveEntity Register (IUpdatable obj)
		{
			LinkedListNode<IUpdatable> node = updatableObjects.AddLast (obj);
			return new ActiveEntity (node);
		}
		
		void Update ()
		{
			LinkedListNode<IUpdatable> node = updatableObjects.First;
			while (node != null) {
				// Next is read before DoUpdate, so an object can stop itself during its own update
				// and the walk continues.
				LinkedListNode<IUpdatable> current = node;
				node = node.Next;
				current.Value.DoUpdate ();
			}
		}
	}
}
