/*
 * Exercises the generic state machine with a state that logs its enter, run and leave hooks, and a
 * condition that logs the hook called before its transition enters the target. Both write to one
 * shared list, so the order of calls can be asserted. A second test checks that a boolean
 * condition reports its status only when the value changes.
 */
using System.Collections.Generic;
using Welvirel.Base.Util;
using Xunit;

namespace ZthDownloadTool.Tests
{
    public class StateMachineTests
    {
        private sealed class RecordingState : State
        {
            private readonly List<string> m_log;

            public RecordingState(string id, List<string> log) : base(id)
            {
                m_log = log;
            }

            protected internal override void OnEnterState(State predecessor)
            {
                // The predecessor is null on the machine's first entry and is logged as "-".
                m_log.Add("enter " + Id + " from " + (predecessor == null ? "-" : predecessor.Id));
            }

            protected internal override void OnRunState()
            {
                m_log.Add("run " + Id);
            }

            protected internal override void OnLeaveState(State nextState)
            {
                m_log.Add("leave " + Id + " to " + nextState.Id);
            }
        }

        private sealed class RecordingCondition : BooleanCondition
        {
            private readonly List<string> m_log;

            public RecordingCondition(List<string> log)
            {
                m_log = log;
            }

            protected internal override void OnBeforeEnterState()
            {
                m_log.Add("condition");
            }
        }

        [Fact]
        public void RunEntersTheInitialStateThenRunsItUntilTheFirstValidTransitionFires()
        {
            var log = new List<string>();
            var a = new RecordingState("A", log);
            var b = new RecordingState("B", log);
            var c = new RecordingState("C", log);
            var toB = new RecordingCondition(log);
            var toC = new RecordingCondition(log);
            a.AddTransition(new Transition(toB, b));
            a.AddTransition(new Transition(toC, c));
            var machine = new StateMachine { InitialState = a };
            var changes = new List<string>();
            machine.CurrentStatemachineStateChanged += (sender, e) => changes.Add(e.Data);

            machine.Run();
            // Two Runs with both conditions false yield exactly one enter and one run of A.
            machine.Run();
            toC.IsTrue = true;
            // B is entered although toC became true first, matching the order in which the
            // transitions were added. Only that transition's condition gets its hook.
            toB.IsTrue = true;
            machine.Run();

            // In the firing Run, A is left without running again, the condition hook falls between
            // leave and enter, and B is not run in the same call.
            Assert.Equal(new[] { "enter A from -", "run A", "leave A to B", "condition", "enter B from A" }, log);
            Assert.Equal(new[] { "A", "B" }, changes);
            Assert.Same(b, machine.CurrentState);
        }

        [Fact]
        public void AConditionNotifiesItsStatusOnlyOnARealChange()
        {
            var condition = new BooleanCondition();
            var statuses = new List<bool>();
            condition.ConditionStatusChanged += (sender, e) => statuses.Add(e.Data);

            condition.IsTrue = true;
            // Setting the same value again raises nothing. The first true is a change, so the
            // condition starts out false.
            condition.IsTrue = true;
            condition.IsTrue = false;

            Assert.Equal(new[] { true, false }, statuses);
        }
    }
}
