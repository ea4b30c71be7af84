/*
 * Checks the static messaging helpers: a broadcast under a string event name reaches every
 * listener added for that name, with its arguments, in the order the listeners were added. A
 * removed listener stops receiving. A broadcast with no listener throws unless it passes
 * DONT_REQUIRE_LISTENER.
 */
using System;
using System.Collections.Generic;
using Core;
using Xunit;

namespace Tests
{
    public class CoreTests : GameTest
    {
        [Fact]
        public void MessengerBroadcastReachesListenersWithArgumentsUntilRemoved()
        {
            // The list records every call, so the single assertion at the end proves the order of
            // delivery and which listeners were still registered at each broadcast.
            var received = new List<string>();
            Action<string, int> first = (s, n) => received.Add("first " + s + n);
            Action<string, int> second = (s, n) => received.Add("second " + s + n);
            Messenger<string, int>.AddListener("Test.Event", first);
            Messenger<string, int>.AddListener("Test.Event", second);

            Messenger<string, int>.Broadcast("Test.Event", "a", 1);
            Messenger<string, int>.RemoveListener("Test.Event", first);
            Messenger<string, int>.Broadcast("Test.Event", "b", 2);
            // The messenger is reached through the type, so registrations outlive this test.
            // Removing both listeners leaves the event name empty for any later use.
            Messenger<string, int>.RemoveListener("Test.Event", second);

            Assert.Equal(new[] { "first a1", "second a1", "second b2" }, received);
        }

        [Fact]
        public void BroadcastWithoutListenerFailsOnlyWhenAListenerIsRequired()
        {
            Messenger.Broadcast("Test.Nobody", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger<float>.Broadcast("Test.Nobody", 1f, MessengerMode.DONT_REQUIRE_LISTENER);

            // "Test.Nobody" never gets a listener, so the default mode must raise. ThrowsAny
            // accepts any exception type because only the fact of a throw is checked.
            Assert.ThrowsAny<Exception>(() => Messenger.Broadcast("Test.Nobody"));
            Assert.ThrowsAny<Exception>(() => Messenger<float>.Broadcast("Test.Nobody", 1f));
        }
    }
}
