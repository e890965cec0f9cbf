/*
 * Checks that nested Begin/End pairs on UndoStack collapse into one undo step: only the outermost
 * End reports a recorded step, and undo and redo then return its first state and its last.
 */
using DYMO.WPFCommon.HelperClasses;
using Xunit;

namespace Tests._004
{
    public class UndoStackTests
    {
        [Fact]
        public void NestedEditsMakeOneStepFromTheFirstToTheLastState()
        {
            var stack = new UndoStack<string>();
            stack.Begin("LEF", "a");
            stack.Begin("From_Overflow", "b");
            Assert.False(stack.End("From_Overflow", "c"));
            Assert.False(stack.CanUndo);
            Assert.True(stack.End("LEF", "d"));
            Assert.Equal("a", stack.Undo());
            Assert.Null(stack.Undo());
            Assert.Equal("d", stack.Redo());
        }
    }
}
