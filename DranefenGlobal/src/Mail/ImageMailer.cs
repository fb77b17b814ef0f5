/*
 * Prepares image files for email and hands them either to a mail-client composer or to an SMTP
 * send dialog. Every SendImages overload ends in the five-argument array form. That form moves to
 * the owner's UI thread, can ask for confirmation, and picks a resize from the configured
 * ResizeOnSendChoice or from a ResizeImagesDialog. It writes resized or watermarked copies into a
 * shared temp folder, rejects duplicate file names, and then dispatches on EmailSendMethod. Both
 * copy routines write into the folder from GetTempFolder, and the SMTP path empties it through
 * ClearResizedImages when it ends. A composer error is shown by OnMapiDialogError, which can offer
 * to resend the same files through SendFilesToSmtp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Mail;
using System.Text;

using System.Windows.Forms;

using Dranefen.General;
using Dranefen.General.Imaging;
using Dranefen.General.Mail;
using Dranefen.GUI;
using Dranefen.Imaging;
using Dranefen.Thumbnails;

namespace Dranefen.Global.Mail
{
    /// <summary>
    /// Static class with no fields: state travels through arguments, MainApplication.Configuration
    /// and the temp folder on disk.
    /// </summary>
    public static class ImageMailer
    {
        #region Public Methods

        /// <summary>
        /// Single path with the configured send method, no confirmation and no watermark.
        /// </summary>
        public static void SendImages(string imagePath, Control owner)
        {
            ImageMailer.SendImages(new string[] { imagePath }, owner,
                                   MainApplication.Configuration.EmailSendMethod,
                                   false, false);
        }

        /// <summary>
        /// Passes the configured send method to the four-argument single-path overload, so
        /// confirmation stays off.
        /// </summary>
        public static void SendImages(string imagePath, Control owner, bool setWatermark)
        {
            string path = imagePath;
            Control control = owner;
            EmailSendMethod emailSendMethod = MainApplication.Configuration.EmailSendMethod;
            bool flag = setWatermark;
            SendImages(path, control, emailSendMethod, flag);
        }

        /// <summary>
        /// The only single-path overload that can turn on the confirmation prompt; it uses the
        /// configured send method.
        /// </summary>
        public static void SendImages(string imagePath, Control owner, bool confirm, bool setWatermark)
        {
            ImageMailer.SendImages(new string[] { imagePath }, owner,
                                   MainApplication.Configuration.EmailSendMethod,
                                   confirm, setWatermark);
        }

        /// <summary>
        /// Explicit send method with no watermark, routed through the four-argument single-path
        /// overload.
        /// </summary>
        public static void SendImages(string imagePath, Control owner, EmailSendMethod method)
        {
            string path = imagePath;
            Control control = owner;
            EmailSendMethod emailSendMethod = method;
            SendImages(path, control, emailSendMethod, false);
        }

        /// <summary>
        /// Wraps the single path in a one-element array, with confirmation always off.
        /// </summary>
        public static void SendImages(string imagePath, Control owner, EmailSendMethod method, bool setWatermark)
        {
            ImageMailer.SendImages(new string[] { imagePath }, owner, method, false, setWatermark);
        }

        /// <summary>
        /// Array form with the configured send method and with confirmation and watermark both off.
        /// </summary>
        public static void SendImages(string[] imagePaths, Control owner)
        {
            ImageMailer.SendImages(imagePaths, owner,
                                   MainApplication.Configuration.EmailSendMethod,
                                   false, false);
        }

        /// <summary>
        /// Array form with the configured send method; confirmation is fixed to false and only the
        /// watermark flag is passed on.
        /// </summary>
        public static void SendImages(string[] imagePaths, Control owner, bool setWatermark)
        {
            string[] strArrays = imagePaths;
            Control control = owner;
            EmailSendMethod emailSendMethod = MainApplication.Configuration.EmailSendMethod;
            bool flag = false;
            bool flag1 = setWatermark;
            ImageMailer.SendImages(strArrays, control, emailSendMethod, flag, flag1);
        }

        /// <summary>
        /// Array form with an explicit method and with confirmation and watermark both off.
        /// </summary>
        public static void SendImages(string[] imagePaths, Control owner, EmailSendMethod method)
        {
            string[] strArrays = imagePaths;
            Control control = owner;
            EmailSendMethod emailSendMethod = method;
            ImageMailer.SendImages(strArrays, control, emailSendMethod, false, false);
        }

        /// <summary>
        /// Core overload reached by every other one. Nothing is sent when the array is null or
        /// empty (a notice is shown instead), when the user declines the confirmation or cancels
        /// the size dialog, when FillFormatParameters returns false during copying, or when two
        /// paths share a file name. Exceptions are shown in a message box and not rethrown.
        /// </summary>
        public static void SendImages(string[] imagePaths, Control owner, 
                                      EmailSendMethod method, bool confirm, bool setWatermark)
        {
            // Dialogs and cursor changes must run on the owner's thread, so a call from another
            // thread is re-entered there with all of its arguments.
            if (owner != null && owner.InvokeRequired)
            {
                // Control.Invoke blocks until the re-entered call has finished on the UI thread,
                // so the caller returns only after the whole send flow is done.
                owner.Invoke((MethodInvoker)delegate
                {
                    ImageMailer.SendImages(imagePaths, owner, method, confirm, setWatermark);
                });
            }
            else
            {
                // The outer try/finally resets the cursor on every exit, including the early
                // returns and the error message below.
                try
                {
                    try
                    {
                        if (imagePaths != null && imagePaths.Length > 0)
                        {
                            // Chooses the singular or plural word for the prompt from the path
                            // count.
                            string imageWord = (imagePaths.Length > 1 ? "images" : "image");
                            // Starts as Cancel so that it can only become Yes through the prompt;
                            // when confirm is false, the check below passes on !confirm instead.
                            DialogResultType dialogResultType = DialogResultType.Cancel;

                            if (confirm)
                            {
                                dialogResultType = MsgBox.Show(
                                    string.Format(
                                        "Are you sure that you want to send {0}? {1} will be sent.",
                                        imagePaths.Length, imageWord),
                                    "Confirm Send",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, owner);
                            }

                            if (!confirm || dialogResultType == DialogResultType.Yes) 
                            {
                                // Same folder that ClearResizedImages empties; it is created here
                                // on demand before any copy is written into it.
                                string str = ImageMailer.GetTempFolder();

                                if (!Directory.Exists(str))
                                {
                                    Directory.CreateDirectory(str);
                                }

                                // askForSize is cleared for one small image or when a stored
                                // choice exists. resized records that ApplyPreSendAdjustments ran,
                                // which already applies the watermark, so the separate watermark
                                // pass is skipped.
                                bool askForSize = true;
                                bool resized = false;

                                // Only a single image is measured: 640x400 or smaller skips the
                                // dialog, e.g. 640x400 skips it but 641x400 shows it. With several
                                // images the dialog appears unless a stored choice exists.
                                if (imagePaths.Length == 1)
                                {
                                    Bitmap bmp = null;

                                    try
                                    {
                                        // Loads the whole image just to read its size; the finally
                                        // disposes it so the file is not held open for the copy
                                        // steps that follow.
                                        bmp = new Bitmap(imagePaths[0]);

                                        if ((bmp.Width <= 640) && (bmp.Height <= 400))
                                        {
                                            askForSize = false;
                                        }
                                    }
                                    finally
                                    {
                                        Memory.DisposeObject(bmp);
                                        bmp = null;
                                    }
                                }

                                // A stored choice overrides the size check above. Original sends
                                // the files unchanged, and any other value is turned into a Size
                                // by ResizeImagesDialog.GetImageSize.
                                if (MainApplication.Configuration.ResizeOnSendChoice != CustomSizes.Undefined)
                                {
                                    askForSize = false;

                                    if (MainApplication.Configuration.ResizeOnSendChoice != CustomSizes.Original)
                                    {
                                        Size imageSize = ResizeImagesDialog.GetImageSize(MainApplication.Configuration.ResizeOnSendChoice);
                                        // imagePaths now points at the temp copies; it becomes
                                        // null when a format-parameter step returns false, which
                                        // is handled after the watermark step.
                                        imagePaths = ImageMailer.ApplyPreSendAdjustments(imagePaths, str, imageSize, owner, setWatermark);
                                        resized = true;
                                    }
                                }

                                // Cancelling this dialog returns without sending; the outer
                                // finally still restores the cursor.
                                if (askForSize)
                                {
                                    ResizeImagesDialog resizeImagesDialog = new ResizeImagesDialog();
                                    // ApplyDialogSkin changes the dialog only when owner is null.
                                    ImageMailer.ApplyDialogSkin(resizeImagesDialog, owner);

                                    if (resizeImagesDialog.ShowDialog(owner) == DialogResult.OK)
                                    {
                                        if (resizeImagesDialog.SelectedSizeType != CustomSizes.Original)
                                        {
                                            imagePaths = ImageMailer.ApplyPreSendAdjustments(imagePaths, str, resizeImagesDialog.SelectedSize, owner, setWatermark);
                                            resized = true;
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                // Set after all dialogs and before the image processing and
                                // sending, which can take a while.
                                if (owner != null)
                                {
                                    owner.Cursor = Cursors.WaitCursor;
                                }

                                // Watermark-only pass for files that were not resized; resized
                                // copies were already watermarked inside ApplyPreSendAdjustments.
                                if (setWatermark && !resized)
                                {
                                    imagePaths = ImageMailer.ApplySetWatermark(imagePaths, str, owner);
                                }

                                // Null comes from either copy routine when FillFormatParameters
                                // returned false.
                                if (imagePaths == null)
                                {
                                    return;
                                }
                                else if (!ImageMailer.HasUniqueFilenames(imagePaths))
                                {
                                    // Reached when two paths share a file name, e.g. C:\a\x.jpg
                                    // and D:\b\x.jpg. Copies made above already carry names made
                                    // unique by GetUniqueFilename.
                                    MsgBox.Show("Could not launch your email client with the selected attachments.\r\n\r\nPossible invalid filenames may have been encountered, such as duplicate filenames.",
                                                "Browser Launch Error", 
                                                MessageBoxButtons.OK, 
                                                MessageBoxIcon.Asterisk, 
                                                owner);
                                    return;
                                }
                                else
                                {
                                    // Only Mapi and Smtp are handled; any other value falls
                                    // through and nothing is sent.
                                    switch (method)
                                    {
                                        case EmailSendMethod.Mapi:
                                            ImageMailer.SendFilesToMapi(imagePaths, owner);
                                            break;

                                        case EmailSendMethod.Smtp:
                                            ImageMailer.SendFilesToSmtp(imagePaths, owner);
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Covers both a null and an empty array.
                            MsgBox.Show("There are no images selected to send!", "No Images Selected", 
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk, owner);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Catches errors from loading, copying and both send routines;
                        // SendFilesToSmtp runs its own cleanup first in its finally.
                        MsgBox.Show(string.Format("Could not send image.\r\n\r\n{0}", exception.Message),
                                    "Error in ImageMailer", 
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand, owner);
                    }
                }
                finally
                {
                    if (owner != null)
                    {
                        owner.Cursor = Cursors.Default;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Compares only Path.GetFileName results, keyed by the Dictionary default comparer, which
        /// is case-sensitive, so "a.jpg" and "A.JPG" count as different. The loop stops at the
        /// first repeat, and an empty array returns true.
        /// </summary>
        private static bool HasUniqueFilenames(string[] imagePaths)
        {
            Dictionary<string, string> strs = new Dictionary<string, string>();
            bool flag = true;

            for (int i = 0; i < imagePaths.Length && flag; i++)
            {
                string filename = Path.GetFileName(imagePaths[i]);
                if (!strs.ContainsKey(filename))
                {
                    strs.Add(filename, imagePaths[i]);
                }
                else
                {
                    flag = false;
                }
            }

            strs = null;
            return flag;
        }

        /// <summary>
        /// Deletes files in the temp folder whose names match images*.*. Every error is swallowed,
        /// both per file and for the folder as a whole, so a call never throws.
        /// </summary>
        public static void ClearResizedImages()
        {
            string directoryName = null;
            string[] files = null;
            string[] strArrays = null;

            try
            {
                string str = ImageMailer.GetTempFolder();
                directoryName = str;

                if (Directory.Exists(directoryName))
                {
                    files = Directory.GetFiles(directoryName, "images*.*");
                    strArrays = files;
                    string[] strArrays1 = strArrays;

                    // Each delete has its own catch, so one locked file does not stop the rest
                    // from being removed.
                    for (int i = 0; i < strArrays1.Length; i++)
                    {
                        string file = strArrays1[i];
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Centres the form on screen and applies the configured skin colour only when there is no
        /// owner control; with an owner the form keeps its own settings.
        /// </summary>
        private static void ApplyDialogSkin(SkinnedForm skinnedForm, Control control)
        {
            if (control == null)
            {
                skinnedForm.StartPosition = FormStartPosition.CenterScreen;
                skinnedForm.SkinDesign.ApplyColorToAll(MainApplication.Configuration.SkinBaseColor);
            }
        }

        /// <summary>
        /// Uses the default account, or asks for one when none is set. It then collects recipients
        /// and builds an HTML MailMessage with one attachment per path, which it passes to
        /// EmailSendDialog. Cancelling either dialog returns early. The finally disposes everything
        /// created and clears the temp folder on every exit.
        /// </summary>
        private static void SendFilesToSmtp(string[] imagePaths, Control owner)
        {
            SmtpAccount smtpAccount = MainApplication.Configuration.DefaultEmailAccount;
            MailMessage mailMessage = null;
            EmailRecipientsEditDialog emailRecipientsEditDialog = null;
            EmailSendDialog emailSendDialog = null;
            SmtpAccountSelectionWindow accountSelectionWindow = null;

            try
            {
                if (smtpAccount == null)
                {
                    accountSelectionWindow = new SmtpAccountSelectionWindow();
                    ImageMailer.ApplyDialogSkin(accountSelectionWindow, owner);

                    if (accountSelectionWindow.ShowDialog(owner) == DialogResult.OK)
                    {
                        smtpAccount = accountSelectionWindow.SelectedAccount;
                    }
                    else
                    {
                        return;
                    }
                }

                // An account can still be null after the selection window returns OK; then no
                // message is built, but the finally still runs.
                if (smtpAccount != null)
                {
                    mailMessage = new MailMessage();

                    emailRecipientsEditDialog = new EmailRecipientsEditDialog();
                    ImageMailer.ApplyDialogSkin(emailRecipientsEditDialog, owner);

                    if (emailRecipientsEditDialog.ShowDialog(owner) == DialogResult.OK)
                    {
                        // Each recipient goes to the list named by its type; any type other than
                        // To, CC or Bcc is dropped.
                        foreach (RecipientData recipient in emailRecipientsEditDialog.Recipients)
                        {
                            switch (recipient.RecipientType)
                            {
                                case RecipientType.To:
                                    mailMessage.To.Add(recipient.Address);
                                    break;
                                case RecipientType.CC:
                                    mailMessage.CC.Add(recipient.Address);
                                    break;
                                case RecipientType.Bcc:
                                    mailMessage.Bcc.Add(recipient.Address);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    // The subject depends on the number of paths; the body lists the file names as
                    // HTML.
                    mailMessage.Subject = ImageMailer.GetSubject(imagePaths.Length);
                    mailMessage.Body = ImageMailer.GetBody(imagePaths, true);
                    mailMessage.IsBodyHtml = true;

                    mailMessage.BodyEncoding = Encoding.ASCII;

                    foreach (string imagePath in imagePaths)
                    {
                        // Each Attachment opens its file; MailMessage.Dispose in the finally also
                        // disposes the attachments.
                        Attachment attachment = new Attachment(imagePath);
                        mailMessage.Attachments.Add(attachment);
                    }

                    emailSendDialog = new EmailSendDialog(smtpAccount, mailMessage);
                    ImageMailer.ApplyDialogSkin(emailSendDialog, owner);

                    // The dialog result is not read; the finally runs whether the user sent or
                    // closed it.
                    emailSendDialog.ShowDialog(owner);
                }
            }
            finally
            {
                if (accountSelectionWindow != null)
                {
                    accountSelectionWindow.Dispose();
                }

                if (emailRecipientsEditDialog != null)
                {
                    emailRecipientsEditDialog.Dispose();
                }

                if (emailSendDialog != null)
                {
                    emailSendDialog.Dispose();
                }

                if (mailMessage != null)
                {
                    mailMessage.Dispose();
                }

                // Runs after every exit from this method, including a cancelled account or
                // recipient dialog.
                ImageMailer.ClearResizedImages();
            }
        }

        /// <summary>
        /// Builds a plain-text body and lets MapiMailComposer open the mail client with the files
        /// attached. Errors do not come back from ShowDialog; they arrive through the
        /// MapiDialogError event.
        /// </summary>
        private static void SendFilesToMapi(string[] imagePaths, Control owner)
        {
            string str = ImageMailer.GetSubject(imagePaths.Length);
            string body = ImageMailer.GetPlainBody(imagePaths);

            MapiMailComposer mapiMailComposer = new MapiMailComposer(str, body);
            // A new handler is attached to each composer, and the static handler finds the
            // composer and its owner through sender.
            mapiMailComposer.MapiDialogError += new EventHandler<MapiDialogErrorEventArgs>(ImageMailer.OnMapiDialogError);
            mapiMailComposer.Files.AddRange(imagePaths);

            mapiMailComposer.ShowDialog(owner);
        }

        /// <summary>
        /// Re-enters itself on the owner's thread when needed and then shows the error. When
        /// FailoverToMapi is true the box has Yes/No buttons, and Yes sends the composer's file
        /// list through SendFilesToSmtp with the same owner.
        /// </summary>
        private static void OnMapiDialogError(object sender, MapiDialogErrorEventArgs e)
        {
            MapiMailComposer mapiMailComposer = sender as MapiMailComposer;
            if (mapiMailComposer != null)
            {
                if (mapiMailComposer.Owner != null && mapiMailComposer.Owner.InvokeRequired)
                {
                    mapiMailComposer.Owner.Invoke(new EventHandler<MapiDialogErrorEventArgs>(
                                                ImageMailer.OnMapiDialogError), new object[] { sender, e });
                }
                else
                {
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    string str = string.Format("Could not launch your email client: {0}", e.Message);

                    if (MainApplication.Configuration.FailoverToMapi == true)
                    {
                        buttons = MessageBoxButtons.YesNo;
                        str = str + "\r\n\r\nWould you like to send using a more basic email system (MAPI)?";
                    }

                    DialogResultType dialogResultType = MsgBox.Show(str, "Error Launching Email Client", buttons, MessageBoxIcon.Hand, mapiMailComposer.Owner);

                    if (dialogResultType == DialogResultType.Yes)
                    {
                        // Copies the composer's file list into an array because SendFilesToSmtp
                        // takes a string[].
                        string[] files = new string[mapiMailComposer.Files.Count];
                        mapiMailComposer.Files.CopyTo(files);
                        ImageMailer.SendFilesToSmtp(files, mapiMailComposer.Owner);
                    }
                }
            }
        }

        /// <summary>
        /// Formats the count into the subject, e.g. 3 gives "Images from 3".
        /// </summary>
        private static string GetSubject(int i)
        {
            string str = (i > 1 ? "images" : "image");
            return string.Format("Images from {0}", i, str);
        }

        private static string GetPlainBody(string[] imagePaths)
        {
            return ImageMailer.GetBody(imagePaths, false);
        }

        /// <summary>
        /// The HTML form wraps the text in a table. Up to five file names are listed, separated by
        /// &lt;br&gt;. Once the fifth name is written the MORE marker is added and the loop stops:
        /// with 7 paths, names one to five appear and then the marker; with 2 paths,
        /// "a.jpg&lt;br&gt;b.jpg".
        /// </summary>
        private static string GetBody(string[] imagePaths, bool isHtml)
        {
            string str = null;
            if (isHtml)
            {
                str = str + "<table height=\"100%\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\">\r\n";
            }

            string str1 = (imagePaths.Length > 1 ? "images" : "image");
            string str2 = (imagePaths.Length > 1 ? "these" : "this");
            str = str + string.Format("<tr><td align=\"center\" valign=\"middle\">The following {0} should be attached to this email. If they are missing please attempt to send {1} {0} again.", str1, str2);

            // num counts names written so far; it also stops a <br> from being added after the
            // last name.
            int num = 0;
            foreach (string imagePath in imagePaths)
            {
                str = str + Path.GetFileName(imagePath);
                num++;
                if (num >= 5)
                {
                    str = str + "<br>---MORE---<br>";
                    break;
                }
                else if (num != imagePaths.Length)
                {
                    str = str + "<br>";
                }
            }

            if (isHtml)
            {
                str = str + "<br></td></tr>\r\n";
            }
            else
            {
                str = str + "\r\n";
            }

            // Adds a footer with a web link and image: as a table row in HTML, or as two plain
            // text lines otherwise.
            if (isHtml)
            {
                str = str + "<tr>";
                str = str + "<td align=\"center\" valign=\"top\"><a href=\"http://www.vendor.example/freeware/imagees/\" target=\"_blank\"><img src=\"http://www.vendor.example/freeware/images/tiger7.png\" alt=\"ImagEes\" border=\"0\" /></a></td></tr>\r\n";
            }
            else
            {
                str = str + "\r\nhttp://www.vendor.example/freeware/images/tiger7.png\r\n";
                str = str + "ImagEes - http://www.vendor.example/freeware/imagees/\r\n";
                str = str + "\r\n";
            }

            str = str + "</table>";
            if (isHtml)
            {
                str = str + "<br />";
            }
            return str;
        }

        /// <summary>
        /// For each path, creates a crop-to-fit thumbnail at imageSize, watermarks it when asked,
        /// and saves it in tempPath under a name unique within this batch. It returns the new paths
        /// in the same order. A missing codec throws, and FillFormatParameters returning false
        /// makes it return null at once.
        /// </summary>
        private static string[] ApplyPreSendAdjustments(string[] imagePaths, string tempPath, Size imageSize, Control owner, bool setWatermark)
        {
            Dictionary<string, string> strs = new Dictionary<string, string>();

            // CropToFit with LeaveEmptyRegions false fills the whole target size.
            ThumbnailAttributes thumbnailAttribute = new ThumbnailAttributes(imageSize, ThumbnailFitTypes.CropToFit);
            thumbnailAttribute.LeaveEmptyRegions = false;

            string[] strArrays = new string[imagePaths.Length];

            for (int i = 0; i < imagePaths.Length; i++)
            {
                // Names are unique within this call only, e.g. two x.jpg inputs become x.jpg and x
                // (1).jpg.
                string filename = ImageMailer.GetUniqueFilename(strs,
                                                         Path.GetFileName(imagePaths[i]),
                                                         0);
                strs.Add(filename, filename);

                string str = Path.Combine(tempPath, filename);

                Bitmap bitmap = ThumbnailCreator.FromFile(imagePaths[i], thumbnailAttribute);
                if (setWatermark)
                {
                    Watermark.Set(bitmap);
                }

                ImageEditor imageEditor = new ImageEditor(bitmap);
                // Tries the bitmap's own format first and then the source file name; when both
                // give null, the method throws.
                ImageCodecInfo codecFromFormat = ImagingHelpers.GetCodecFromFormat(bitmap.RawFormat);

                if (codecFromFormat == null)
                {
                    codecFromFormat = ImagingHelpers.GetCodecFromFilename(imagePaths[i]);
                }

                if (codecFromFormat == null)
                {
                    throw new Exception("Could not find appropriate image format for saving.");
                }


                EncoderParameters imageQualityParams = null;
                if (!MainApplication.FillFormatParameters(codecFromFormat, owner, out imageQualityParams))
                {
                    return null;
                }

                imageEditor.SaveImage(str, 
                                      null,
                                      codecFromFormat, 
                                      false,
                                      imageQualityParams);

                strArrays[i] = str;

                // Disposed only after the save, since SaveImage still needs the bitmap.
                bitmap.Dispose();
                imageEditor.Dispose();
            }

            return strArrays;
        }

        /// <summary>
        /// Same flow as ApplyPreSendAdjustments but without resizing. It copies each original into
        /// tempPath under a batch-unique name, then saves a watermarked version of the original
        /// over that copy. It returns the copies' paths, or null when FillFormatParameters returns
        /// false.
        /// </summary>
        private static string[] ApplySetWatermark(string[] imagePaths, string tempPath, Control owner)
        {
            Dictionary<string, string> strs = new Dictionary<string, string>();
            string[] strArrays = new string[imagePaths.Length];

            for (int i = 0; i < imagePaths.Length; i++)
            {
                string str = ImageMailer.GetUniqueFilename(strs,
                                                Path.GetFileName(imagePaths[i]),
                                                0);
                strs.Add(str, str);

                string path = Path.Combine(tempPath, str);
                // The overwrite flag lets a file left by an earlier send be replaced.
                File.Copy(imagePaths[i], path, true);

                // Reads the original, not the copy, so saving to the copy path does not collide
                // with the open source file.
                Bitmap bitmap = Image.FromFile(imagePaths[i]) as Bitmap;
                Watermark.Set(bitmap);

                ImageEditor imageEditor = new ImageEditor(bitmap);
                ImageCodecInfo codecFromFormat = ImagingHelpers.GetCodecFromFormat(bitmap.RawFormat);

                if (codecFromFormat == null)
                {
                    codecFromFormat = ImagingHelpers.GetCodecFromFilename(imagePaths[i]);
                }

                if (codecFromFormat == null)
                {
                    throw new Exception("Could not find appropriate image format for saving.");
                }

                EncoderParameters imageQualityParams = null;
                if (!MainApplication.FillFormatParameters(codecFromFormat, owner, out imageQualityParams))
                {
                    return null;
                }

                imageEditor.SaveImage(path, 
                                      null,
                                      codecFromFormat, 
                                      false,
                                      imageQualityParams);

                strArrays[i] = path;

                bitmap.Dispose();
                imageEditor.Dispose();
                strArrays[i] = path;
            }
            return strArrays;
        }

        /// <summary>
        /// Suffix 0 tries the name unchanged; each collision retries with the next number inserted
        /// before the extension. With x.jpg and x (1).jpg already taken, x.jpg gives x (2).jpg.
        /// </summary>
        private static string GetUniqueFilename(Dictionary<string, string> filenames,
                                     string currentFilename,
                                     int suffixNumber)
        {
            string str = currentFilename;
            if (suffixNumber > 0)
            {
                str = string.Format("{0} ({1}){2}",
                                    Path.GetFileNameWithoutExtension(currentFilename),
                                    suffixNumber, Path.GetExtension(currentFilename));
            }

            if (filenames.ContainsKey(str))
            {
                return ImageMailer.GetUniqueFilename(filenames, currentFilename, suffixNumber + 1);
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// A fixed images subfolder of the user's temp path, shared by the copy routines and
        /// ClearResizedImages.
        /// </summary>
        private static string GetTempFolder()
        {
            return Path.Combine(Path.GetTempPath(), "images");
        }

        #endregion

        /// <summary>
        /// Its signature matches the SendImages(string[], Control) overload.
        /// </summary>
        private delegate void SendImagesDelegate(string[] imagePaths, Control owner);
    }
}
