/*
 * Makes LayerMask a Behavior Designer shared variable; a plain LayerMask converts implicitly into
 * a new wrapper.
 */
using System;
using BehaviorDesigner.Runtime;

namespace Core.BehaviorDesigner {

	[Serializable]
	public class SharedLayerMask : SharedVariable<UnityEngine.LayerMask>
	{
		public static implicit operator SharedLayerMask(UnityEngine.LayerMask value)
		{ 
			return new SharedLayerMask { Value = value };
		}

	}
}
