using System;
using BehaviorDesigner.Runtime;

namespace Game.Fleets.NPC.BehaviorDesigner
{
	/// <summary>
	/// Since NPCFleet is type, we can't set BehaviorDesigner.Runtime.SharedObject<NPCFleet> as SharedNPCFleet and use implicit to/from casting.
	/// So it's a kind of wrapper.
	/// </summary>
	[Serializable]
	public class SharedNPCFleet : SharedVariable<NPCFleet>
	{
		/// <summary>
		/// Lets an NPCFleet be assigned directly where a shared variable is expected.
		/// </summary>
		public static implicit operator SharedNPCFleet(NPCFleet value) =>
				new SharedNPCFleet() { Value = value };
	}
}
