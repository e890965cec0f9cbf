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

        [Fact]
        public void ANewStepDropsTheRedoStepsAndAnUnmatchedEndIsIgnored()
        {
            var stack = new UndoStack<string>();
            Assert.False(stack.End("LEF", "x"));
            stack.Begin("LEF", "a");
            stack.End("LEF", "b");
            stack.Begin("LEF", "b");
            stack.End("LEF", "c");
            Assert.Equal("b", stack.Undo());
            stack.Begin("LEF", "b");
            stack.End("LEF", "e");
            Assert.False(stack.CanRedo);
            Assert.Equal("b", stack.Undo());
            Assert.Equal("a", stack.Undo());
        }
    }
}
