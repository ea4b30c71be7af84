/*
 * Builds the behaviour trees in code: one fixed simulator sequence, and computer fleet trees put
 * together from shared branch builders. Npc makes a BehaviorTree object and creates one Shared set
 * of Fleet, Victim and Food variables. It hands that set to a builder such as Novice, Normal or
 * Advanced, so every task in the tree holds the same variable instances that the tree lists. The
 * finished tree is then made a template, so it is never ticked itself and only serves as the
 * source that Instantiate copies. The clone's reference map keeps each copy's tasks and variables
 * sharing with one another.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game.Fleets.BehaviorDesigner;
using Game.Fleets.NPC.BehaviorDesigner;
using Game.Fleets.NPC.Behaviors;
using Game.Ships.NPC.Behaviors.Actions;
using Game.Simulation.Behaviors.Actions;
using Game.Simulation.Events;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The behaviour trees, built from the project's own tasks as the editor would have saved them:
    /// the simulator's tree and the novice, normal and advanced computer fleet trees.
    /// </summary>
    public static class Trees
    {
        /// <summary>
        /// Children go into the tasks list in argument order, and Sequence and Selector tick them
        /// from index 0. So the argument order throughout this class is the order of evaluation.
        /// </summary>
        private static Sequence Sequence(params Task[] tasks) { var s = new Sequence(); s.tasks.AddRange(tasks); return s; }
        private static Selector Selector(params Task[] tasks) { var s = new Selector(); s.tasks.AddRange(tasks); return s; }

        /// <summary>
        /// viewportLayer is cast to a LayerMask as it stands, so it is taken as mask bits. The
        /// other masks here are built as 1 &lt;&lt; layer index.
        /// </summary>
        public static Task Simulation(RandomEvent[] events, int viewportLayer)
        {
            // A Sequence stops the tick at the first step that fails or is still Running. So
            // PerformRandomEvent is reached only once the four earlier steps have all succeeded.
            return Sequence(
                new ShowBotsNearUser(),
                new WaitForEnemiesRespawn(),
                new HideInvisibleBots { cameraViewportLayer = (LayerMask)viewportLayer },
                new SetVictims(),
                new PerformRandomEvent { events = events });
        }

        /// <summary>The variables the tasks share: Fleet, Victim and Food.</summary>
        public class Shared
        {
            /// <summary>
            /// Each variable is one instance, held both in the tree's variables and in the fields
            /// of every task built from this Shared. So all those tasks read and write the same
            /// object.
            /// </summary>
            public SharedNPCFleet fleet = new SharedNPCFleet { name = "Fleet" };
            public SharedFleet victim = new SharedFleet { name = "Victim" };
            public SharedGameObject food = new SharedGameObject { name = "Food" };
        }

        /// <summary>
        /// The object is named tag + "Tree" (tag "X" gives "XTree") and also gets tag as its tag.
        /// build receives a Shared whose variables are already listed on the tree, and returns the
        /// root task.
        /// </summary>
        public static BehaviorTree Npc(string tag, Func<Shared, Task> build)
        {
            var tree = Host.Build.Object<BehaviorTree>(tag + "Tree");
            tree.tag = tag;
            var shared = new Shared();
            tree.variables.Add(shared.fleet);
            tree.variables.Add(shared.victim);
            tree.variables.Add(shared.food);
            tree.rootTask = build(shared);
            // Marks the whole hierarchy as a template and drops it from the engine's tracked
            // lists, so this tree never gets Update. Only the copies made by Instantiate run, each
            // with its own rootTask and variables.
            return Engine.MakeTemplate(tree);
        }

        /// <summary>
        /// Food is searched only on the FOOD layer bit. Firing lasts the 0.5 s Wait before
        /// StopShoot, and any step that fails, such as FindFood, fails the whole branch.
        /// </summary>
        private static Task Eat(Shared v) => Sequence(
            new FindFood { fleet = v.fleet, food = v.food, foodLayer = (LayerMask)(1 << Location.FOOD) },
            new AimToFood { fleet = v.fleet, food = v.food },
            new StartShoot { fleet = v.fleet },
            new Wait { waitTime = 0.5f },
            new StopShoot { fleet = v.fleet },
            new TimeLimitWander { fleet = v.fleet });

        /// <summary>
        /// The three checks come first, so pursuit and fire only start for a victim that is set,
        /// alive and passes CanAttack. PursueVictim gets maxPursueDuration 3, then the fleet fires
        /// through a 1 s Wait.
        /// </summary>
        private static Task Attack(Shared v) => Sequence(
            new HasVictim { fleet = v.fleet, victim = v.victim },
            new IsVictimAlive { victim = v.victim },
            new CanAttack { fleet = v.fleet, victim = v.victim },
            new PursueVictim { fleet = v.fleet, victim = v.victim, maxPursueDuration = 3f },
            new AimToEnemy { fleet = v.fleet, victim = v.victim },
            new StartShoot { fleet = v.fleet },
            new Wait { waitTime = 1f },
            new StopShoot { fleet = v.fleet });

        /// <summary>
        /// Used after Attack inside a Selector, so it is reached only when Attack has failed. It
        /// still needs a set, live victim before SelectFleeDirection.
        /// </summary>
        private static Task Flee(Shared v) => Sequence(
            new HasVictim { fleet = v.fleet, victim = v.victim },
            new IsVictimAlive { victim = v.victim },
            new SelectFleeDirection { fleet = v.fleet, victim = v.victim },
            new TimeLimitWander { fleet = v.fleet });

        /// <summary>Wanders and eats.</summary>
        public static Task Novice(Shared v) => Sequence(new HasOwner { fleet = v.fleet }, new TimeLimitWander { fleet = v.fleet }, Eat(v));

        /// <summary>Finds a victim in view and attacks it when it can, flees otherwise, and eats when there is none.</summary>
        public static Task Normal(Shared v) => Sequence(
            new HasOwner { fleet = v.fleet },
            new FindVictim { fleet = v.fleet, victim = v.victim, fleetLayer = (LayerMask)(1 << Location.FLEET) },
            Selector(Attack(v), Flee(v), Eat(v)));

        /// <summary>All of the normal tree, and it drops dead victims, escapes bullets and splits when too close.</summary>
        public static Task Advanced(Shared v)
        {
            // Built apart from the thinking branch so the Parallel below can tick it on every tick
            // beside it. It is given separate bit masks for bullets and fleets and a
            // lookForwardRadius of 15.
            var escape = new EscapeBullets { fleet = v.fleet, lookForwardRadius = 15f, bulletsLayer = (LayerMask)(1 << Location.BULLET), fleetLayer = (LayerMask)(1 << Location.FLEET) };
            // Selector order is priority. First a dead victim is removed and a new one sought, and
            // the Inverter turns a failing HasVictim into success, so the fleet eats only when no
            // new victim was found. If one was found, that branch fails and the Selector falls
            // through to Split, then Attack, then Flee, all in the same tick.
            var think = Sequence(
                new HasOwner { fleet = v.fleet },
                Selector(
                    Sequence(new IsVictimDead { victim = v.victim }, new RemoveVictim { victim = v.victim },
                             new FindVictim { fleet = v.fleet, victim = v.victim, fleetLayer = (LayerMask)(1 << Location.FLEET) }, new Inverter { child = new HasVictim { fleet = v.fleet, victim = v.victim } }, Eat(v)),
                    Sequence(new EnterUserViewport { fleet = v.fleet }, new HasVictim { fleet = v.fleet, victim = v.victim }, new IsVictimAlive { victim = v.victim },
                             new ToCloseToVictim { fleet = v.fleet, victim = v.victim, minDistance = 1f }, new Split { fleet = v.fleet }),
                    Attack(v),
                    Flee(v)));
            // The Parallel fails and aborts both children as soon as either one fails. Otherwise
            // the Repeater keeps it Running.
            var parallel = new Parallel();
            parallel.tasks.Add(escape);
            // With its default repeatForever, the Repeater starts think again after every finish.
            // So a failing HasOwner or a completed branch never ends the tree.
            parallel.tasks.Add(new Repeater { child = think });
            return parallel;
        }
    }
}
