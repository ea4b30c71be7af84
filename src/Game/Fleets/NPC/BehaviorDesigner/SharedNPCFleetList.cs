using System;
using BehaviorDesigner.Runtime;

namespace Game.Fleets.NPC.BehaviorDesigner
{
	/// <summary>
	/// Since NPCFleet type, we can't set BehaviorDesigner.Runtime.SharedVariable<NPCFleet[]> as SharedNPCFleet[] and use implicit to/from casting.
	/// So it's a kind of wrapper.
	/// </summary>
	[Serializable]
	public class SharedNPCFleetList : SharedVariable<NPCFleet[]>
	{
		/// <summary>
		/// Lets an NPCFleet array be assigned directly as a shared variable.
		/// </summary>
		public static implicit operator SharedNPCFleetList(NPCFleet[] value) =>
				new SharedNPCFleetList() { Value = value };
	}
}
