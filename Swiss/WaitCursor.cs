using System;
using System.Reflection;
using System.Windows.Forms;

namespace Swiss
{
    ///<summary>Defines an object type that invokes a progress cursor</summary>
    public class WaitCursor : IDisposable
    {

        /// <summary>
        /// Saved in the constructor and put back by Dispose, so nested WaitCursor blocks unwind to
        /// the cursor each one replaced.
        /// </summary>
        private Cursor fCursor = null;
        private Control fControl = null;
        private bool fEnable;

        #region "Constructors"

        /// <summary>Creates a new cursor object with standard wait cursor</summary>
        public WaitCursor() : this(Cursors.WaitCursor)
        { 
        }

        /// <summary>
        /// Creates a new cursor object with a standard wait cursor and disables the associated control
        /// </summary>
        /// <param name="control">Control</param>
        public WaitCursor(Control control) : this(Cursors.WaitCursor, control)
        {
        }

        /// <summary>
        /// Creates a new cursor object and disables the associated control
        /// </summary>
        /// <param name="curs">Cursor</param>
        /// <param name="control">Control</param>
        public WaitCursor(Cursor curs, Control control)
        {
            fCursor = Cursor.Current;
            Cursor.Current = curs;
            if (control != null)
            {
                // check to see it has Enabled property
                PropertyInfo valueProp = control.GetType().GetProperty("Enabled");
                if (valueProp != null)
                {
                    // Kept only when the control has an Enabled property, so Dispose touches just
                    // controls this object disabled.
                    this.fControl = control;
                    // Records the earlier state so a control that was already disabled stays
                    // disabled after Dispose.
                    this.fEnable = (bool)valueProp.GetValue(this.fControl, null);
                    valueProp.SetValue(this.fControl, false, new object[0]);
                    // Repaints at once, since the UI thread is about to be busy and would not show
                    // the disabled state otherwise.
                    this.fControl.Update();
                }
            }
        }

        /// <summary>Creates a new cursor object with the specified cursor</summary>
        /// <param name="curs">Cursor</param>
        public WaitCursor(Cursor curs) : this (curs,null)
        {
        }

        #endregion

        #region "Public Interface"

        public void Dispose()
        {
            Cursor.Current = this.fCursor;
            if (this.fControl != null)
            {
                PropertyInfo valueProp = this.fControl.GetType().GetProperty("Enabled");
                if (valueProp != null)
                {
                    valueProp.SetValue(this.fControl, this.fEnable, new object[0]);
                    this.fControl.Update();
                    // Clearing the field makes a second Dispose call skip the control and leave
                    // its current state alone.
                    this.fControl = null;
                }
            }
        }
        #endregion
    }
}
