/*
 * Checks that WaitCursor disables an enabled control and shows the wait cursor only inside its
 * using block. It also checks that a control disabled beforehand stays disabled afterwards.
 */
using System.Windows.Forms;
using Swiss;
using Xunit;

namespace Swiss.Tests
{
    public class WaitCursorTests
    {
        [Fact]
        public void DisablesTheControlAndShowsTheWaitCursorForTheBlockOnly()
        {
            using (Button enabled = new Button())
            using (Button disabled = new Button { Enabled = false })
            {
                // The cursor is set first so that seeing the default cursor after the block proves
                // it was restored.
                Cursor.Current = Cursors.Default;
                using (new WaitCursor(enabled))
                using (new WaitCursor(disabled))
                {
                    Assert.False(enabled.Enabled);
                    Assert.False(disabled.Enabled);
                    Assert.Equal(Cursors.WaitCursor, Cursor.Current);
                }
                Assert.True(enabled.Enabled);
                Assert.False(disabled.Enabled);
                Assert.Equal(Cursors.Default, Cursor.Current);
            }
        }
    }
}
