/*
 * Shows a modal message dialog built on FormMessageOkCancel and returns the form's
 * DialogResultType. Each shorter Show overload fills the arguments it lacks with fixed defaults
 * (OK button, no icon, first button as default, no image, empty apply-for-all text, no owner) and
 * forwards to the ten-parameter Show, so any change in behavior belongs there. That method first
 * checks the owner: when called off the owner's UI thread, it re-invokes itself on that thread
 * through MsgBoxInvokeDeleg and unboxes the result. On the right thread it copies every argument
 * onto a new form, shows it modally against the owner, disposes it and returns the captured
 * result.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Dranefen.GUI
{
    /// <summary>
    /// Holds no state of its own; every call creates and disposes its own form, so separate calls
    /// never share a dialog instance.
    /// </summary>
    public static class MsgBox
    {
        #region Show

        #region Overloads, 1 param
        /// <summary>
        /// Simplest form: message only, empty caption, a single OK button. With a null owner the
        /// thread check is skipped, and the form is created on whichever thread makes the call.
        /// </summary>
        public static DialogResultType Show(string message)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK, string.Empty, false, false, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null);
        }
        /// <summary>
        /// Passing a Control as owner makes calls from worker threads workable: when
        /// owner.InvokeRequired is true, the main Show moves the whole call onto the owner's
        /// thread.
        /// </summary>
        public static DialogResultType Show(string message, Control owner)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK, string.Empty, false, false, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, owner);
        }
        #endregion

        #region Overloads, 2 param

        /// <summary>
        /// The caption becomes the form's Title; every other setting keeps the defaults.
        /// </summary>
        public static DialogResultType Show(string message, string caption)
        {
            return Show(message, caption, MessageBoxButtons.OK, string.Empty, false, false, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, Control owner)
        {
            return Show(message, caption, MessageBoxButtons.OK, string.Empty, false, false, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, owner);
        }
        /// <summary>
        /// Only the icon changes here; the button set stays at a single OK button.
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxIcon icon)
        {
            return Show(message, caption, MessageBoxButtons.OK, string.Empty, false, false, null, icon, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxIcon icon, Control owner)
        {
            return Show(message, caption, MessageBoxButtons.OK, string.Empty, false, false, null, icon, MessageBoxDefaultButton.Button1, owner);
        }
        /// <summary>
        /// The value to test in the result depends on the button set chosen here, e.g. YesNo yields
        /// a yes or no outcome rather than OK.
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons)
        {
            return Show(message, caption, buttons, string.Empty, false, false, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, Control owner)
        {
            return Show(message, caption, buttons, string.Empty, false, false, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, owner);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(message, caption, buttons, string.Empty, false, false, null, icon, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, Control owner)
        {
            return Show(message, caption, buttons, string.Empty, false, false, null, icon, MessageBoxDefaultButton.Button1, owner);
        }
        /// <summary>
        /// defaultButton picks which button is preselected, e.g. Button2 on a YesNo box makes No
        /// the preselected button.
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(message, caption, buttons, string.Empty, false, false, null, icon, defaultButton, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Control owner)
        {
            return Show(message, caption, buttons, string.Empty, false, false, null, icon, defaultButton, owner);
        }
        /// <summary>
        /// The bitmap is handed to form.ImagePictureBox; MsgBox disposes only the form, never the
        /// bitmap directly, so the caller keeps ownership of it.
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, Bitmap previewImage)
        {
            return Show(message, caption, buttons, string.Empty, false, false, previewImage, icon, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, Bitmap previewImage, Control owner)
        {
            return Show(message, caption, buttons, string.Empty, false, false, previewImage, icon, MessageBoxDefaultButton.Button1, owner);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Bitmap previewImage)
        {
            return Show(message, caption, buttons, string.Empty, false, false, previewImage, icon, defaultButton, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Bitmap previewImage, Control owner)
        {
            return Show(message, caption, buttons, string.Empty, false, false, previewImage, icon, defaultButton, owner);
        }
        /// <summary>
        /// Supplying applyForAllText switches showApplyForAll on, with the option starting
        /// unchecked (applyForAllInit false).
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText)
        {
            return Show(message, caption, buttons, applyForAllText, false, true, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, Control owner)
        {
            return Show(message, caption, buttons, applyForAllText, false, true, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, owner);
        }
        /// <summary>
        /// The caller sets both flags here; showApplyForAll false hides the option even when text
        /// is supplied.
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll)
        {
            return Show(message, caption, buttons, applyForAllText, applyForAllInit, showApplyForAll, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll, Control owner)
        {
            return Show(message, caption, buttons, applyForAllText, applyForAllInit, showApplyForAll, null, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, owner);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll, Bitmap previewImage)
        {
            return Show(message, caption, buttons, applyForAllText, applyForAllInit, showApplyForAll, previewImage, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null);
        }
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll, Bitmap previewImage, Control owner)
        {
            return Show(message, caption, buttons, applyForAllText, applyForAllInit, showApplyForAll, previewImage, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, owner);
        }
        /// <summary>
        /// The only overload besides the main one that combines apply-for-all, a preview image and
        /// an icon; the default button is fixed at Button1.
        /// </summary>
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll, Bitmap previewImage, MessageBoxIcon icon, Control owner)
        {
            return Show(message, caption, buttons, applyForAllText, applyForAllInit, showApplyForAll, previewImage, icon, MessageBoxDefaultButton.Button1, owner);
        }

        #endregion

        //the main engine func.
        public static DialogResultType Show(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll, Bitmap previewImage, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Control owner)
        {
            //support cross-thread calls by marshalling to the owner's thread
            if (owner != null && owner.InvokeRequired) return (DialogResultType)owner.Invoke(new MsgBoxInvokeDeleg(Show), new object[] { message, caption, buttons, applyForAllText, applyForAllInit, showApplyForAll, previewImage, icon, defaultButton, owner });

            // Reaching this line means there is no owner or the call is already on the owner's
            // thread. A marshalled call re-enters this method on the UI thread, where
            // InvokeRequired is false, so the recursion stops after one hop.
            FormMessageOkCancel form = new FormMessageOkCancel();
            #region Set form property

            // Overloads pass string.Empty when no apply-for-all text is given; skipping the
            // assignment in that case keeps the form's own default label.
            if (!string.IsNullOrEmpty(applyForAllText)) form.DialogResultAllMessage = applyForAllText;
            form.DialogResultAll = applyForAllInit;
            form.IsButtonDialogResultAll = showApplyForAll;
            form.Title = caption;
            form.ImagePictureBox = previewImage;
            form.MessageBoxIcon = icon;
            form.MessageBoxButtons = buttons;
            form.MessageBoxDefaultButton = defaultButton;
            form.MessageText = message;

            #endregion

            // Blocks until the user closes the dialog.
            DialogResultType drt = form.ShowDialog(owner);

            // The result is already copied into drt, so disposing the form first is harmless to
            // the return value.
            form.Dispose();
            return drt;
        }

        #endregion

        //delegate for cross thread call
        private delegate DialogResultType MsgBoxInvokeDeleg(string message, string caption, MessageBoxButtons buttons, string applyForAllText, bool applyForAllInit, bool showApplyForAll, Bitmap previewImage, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Control owner);
    }
}
