using System;
using System.Collections.Generic;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using Xunit;

namespace Whiteboard.Tests
{
    /// <summary>
    /// The board history rules (undo/redo order, redo dropped by a new step, one step per gesture,
    /// the clear bundle). The board's own commands hold WPF shapes and strokes, which Mono cannot
    /// load, so these commands only log what they are asked to do.
    /// </summary>
    public class CommandStackTests
    {
        private readonly List<string> log = new List<string>();

        private class LogCmd : CommandItem
        {
            private readonly string name;
            private readonly List<string> log;
            public Action OnUndo;

            public LogCmd(string name, List<string> log, int mergeKey = -1)
            {
                this.name = name;
                this.log = log;
                MergeKey = mergeKey;
            }

            public override void Undo()
            {
                log.Add(name + ".undo");
                if (OnUndo != null)
                    OnUndo();
            }

            public override void Redo()
            {
                log.Add(name + ".redo");
            }
        }

        private LogCmd Cmd(string name, int mergeKey = -1)
        {
            return new LogCmd(name, log, mergeKey);
        }

        [Fact]
        public void UndoGoesBackLastFirst_RedoForwardAgain_EndsAreNoOps()
        {
            var stack = new CommandStack();
            stack.Redo();
            stack.Enqueue(Cmd("a"));
            stack.Enqueue(Cmd("b"));

            stack.Undo();
            stack.Undo();
            stack.Undo();
            stack.Redo();
            stack.Redo();
            stack.Redo();

            Assert.Equal(new[] { "b.undo", "a.undo", "a.redo", "b.redo" }, log);
        }

        [Fact]
        public void NewCommandAfterUndo_DropsRedoHistory()
        {
            var stack = new CommandStack();
            stack.Enqueue(Cmd("a"));
            stack.Enqueue(Cmd("b"));
            stack.Undo();
            stack.Enqueue(Cmd("c"));

            stack.Redo();
            stack.Undo();
            stack.Undo();

            Assert.Equal(new[] { "b.undo", "c.undo", "a.undo" }, log);
        }

        [Fact]
        public void CommandsOfOneOperationCount_AreOneStep_UndoneInReverse()
        {
            var stack = new CommandStack();
            stack.Enqueue(Cmd("x"));
            stack.Enqueue(Cmd("y"));
            stack.Enqueue(Cmd("erase1", 3));
            stack.Enqueue(Cmd("erase2", 3));
            stack.Enqueue(Cmd("erase3", 3));
            stack.Enqueue(Cmd("next", 4));

            stack.Undo();
            stack.Undo();
            Assert.Equal(new[] { "next.undo", "erase3.undo", "erase2.undo", "erase1.undo" }, log);

            log.Clear();
            stack.Redo();
            Assert.Equal(new[] { "erase1.redo", "erase2.redo", "erase3.redo" }, log);

            // Commands without an operation count (-1) stay separate steps.
            log.Clear();
            stack.Undo();
            stack.Undo();
            Assert.Equal(new[] { "erase3.undo", "erase2.undo", "erase1.undo", "y.undo" }, log);
        }

        [Fact]
        public void ChangesMadeWhileUndoing_AreNotRecorded()
        {
            // Undoing a stroke change raises the board's stroke event, which enqueues again.
            var stack = new CommandStack();
            var a = Cmd("a");
            a.OnUndo = () => stack.Enqueue(Cmd("echo"));
            stack.Enqueue(a);

            stack.Undo();
            stack.Redo();
            stack.Undo();
            stack.Undo();

            Assert.Equal(new[] { "a.undo", "a.redo", "a.undo" }, log);
        }

        [Fact]
        public void ClearCmd_IsOneStep_RestoringInTheGivenZOrder()
        {
            // MainCanvasView.Clear lists the background, the strokes, then the shape removals by
            // ascending z-index.
            var stack = new CommandStack();
            stack.Enqueue(Cmd("before"));
            stack.Enqueue(new ClearCmd(new CommandItem[] { Cmd("background"), Cmd("strokes"), Cmd("z0"), Cmd("z1"), Cmd("z2") }));

            stack.Undo();
            Assert.Equal(new[] { "background.undo", "strokes.undo", "z0.undo", "z1.undo", "z2.undo" }, log);

            log.Clear();
            stack.Redo();
            Assert.Equal(new[] { "background.redo", "strokes.redo", "z0.redo", "z1.redo", "z2.redo" }, log);
        }
    }
}
