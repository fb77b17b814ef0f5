/*
 * Gathers application-wide helpers for a Windows Forms imaging program: shared dialogs for
 * exceptions, print preview, colors, JPEG quality and backup, install data read from the registry,
 * settings read from the executable's configuration file, command-line options that print, mail,
 * back up or merge listed images, and saving and restoring the main window's bounds. The
 * exception, print preview and color dialogs live in static fields, are built on first use and are
 * reused, so each call re-applies the settings it needs. Methods that may run on a worker thread
 * take a Control owner. When owner.InvokeRequired, they re-enter themselves on the owner's thread
 * through the synchronous Control.Invoke and copy ref and out results back through locals or
 * object arrays. The shared Configuration object supplies most settings and is also updated here,
 * for example by window metrics and launch counters.
 */
using System;
using Dranefen.General;
using Dranefen.General.Windows;

namespace Dranefen.Global
{
    public static partial class MainApplication
    {
        /// <summary>
        /// Base address for help pages: ShowHelp appends a slash and the query string built by
        /// GetTopicName.
        /// </summary>
        public const string WebsiteLink = "http://www.imaging-home.example";
        public const string AddonsLink = "http://www.imaging-shop.example/addons.html";
        public const string BuyLink = "http://www.imaging-shop.example/premiumedition.html";
        public const string RecommendationFormLink = "http://www.imaging-shop.example/recommendation.php";

        /// <summary>
        /// Built by the first ShowExceptionDialog call with that call's canIgnore and reused by
        /// every later call.
        /// </summary>
        private static Dranefen.General.Forms.ExceptionDialog exceptionForm;
        /// <summary>
        /// Cache for ApplicationLocation. It stays empty, so the registry is read again on each
        /// access, while the InstallLocation value is missing.
        /// </summary>
        private static string applicationLocation;
        /// <summary>
        /// Cache for ApplicationStage. The "unknown" fallback is returned but never stored here, so
        /// a failed lookup is retried on the next read.
        /// </summary>
        private static string applicationStage;
        /// <summary>
        /// Built on the first print request that finds an installed printer and reused for all
        /// later previews.
        /// </summary>
        private static Dranefen.GUI.Dialogs.PrintPreviewDialog printPreviewDialog;
        /// <summary>
        /// Built once and hooked to the global custom colors at creation, so colors the user adds
        /// carry over between calls.
        /// </summary>
        private static Dranefen.GUI.Dialogs.ColorDialog colorDialog;
        private static readonly string cmdLineArgsTempFile = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "cmdLineArgsTempFile.tmp");

        /// <summary>
        /// Writable field; GetActiveVersionKey builds its registry path from it, so changing it
        /// changes which key is opened.
        /// </summary>
        public static string ProductName = System.Windows.Forms.Application.ProductName;
        /// <summary>
        /// Shared settings object read and updated throughout: window metrics, JPEG quality
        /// choices, skin color, launch counter and ping time.
        /// </summary>
        public static GlobalConfiguration Configuration = new GlobalConfiguration();


        /// <summary>
        /// Shows e with no owner and Ignore allowed; the abort answer is computed but dropped.
        /// </summary>
        public static void ShowExceptionDialog(Exception e)
        {
            bool abort = false;
            ShowExceptionDialog(e, null, ref abort, true);
        }

        /// <summary>
        /// Same as the one-argument overload, but marshals onto owner's thread when called from
        /// another thread.
        /// </summary>
        public static void ShowExceptionDialog(Exception e, System.Windows.Forms.Control owner)
        {
            bool abort = false;
            ShowExceptionDialog(e, owner, ref abort, true);
        }

        /// <summary>
        /// Passes a null owner, so the dialog runs on the calling thread with no marshalling.
        /// </summary>
        public static void ShowExceptionDialog(Exception e, ref bool requestedAbort, bool canIgnore)
        {
            ShowExceptionDialog(e, null, ref requestedAbort, canIgnore);
        }

        /// <summary>
        /// Does the work for all overloads. On return requestedAbort is true when canIgnore is
        /// false, whatever the user pressed, or when the dialog closed with Abort.
        /// </summary>
        public static void ShowExceptionDialog(Exception e, System.Windows.Forms.Control owner, ref bool requestedAbort, bool canIgnore)
        {
            if (owner != null && owner.InvokeRequired)
            {
                // Anonymous methods cannot capture a ref parameter, so the flag goes through the
                // local abort. Control.Invoke waits for the delegate to finish, so abort holds the
                // answer when it is copied back.
                bool abort = requestedAbort;
                owner.Invoke(new System.Windows.Forms.MethodInvoker(delegate { ShowExceptionDialog(e, owner, ref abort, canIgnore); }));
                requestedAbort = abort;
                return;
            }

            // Because the form is built only once, the dialog keeps the canIgnore passed on the
            // first call. Only the requestedAbort computation below uses the value of the current
            // call.
            if (exceptionForm == null)
            {
                exceptionForm = new Dranefen.General.Forms.ExceptionDialog(canIgnore);
            }

            // These identifiers and the exception are set on every call, since the same form
            // instance is shown again each time.
            exceptionForm.UniqueID = MainApplication.Configuration.UniqueID;
            exceptionForm.UniqueProcessID = Dranefen.Global.UsageStatistics.UsageStatisticsManager.UniqueProcessID;
            exceptionForm.ProdcutId = Dranefen.Global.UsageStatistics.UsageStatisticsManager.ProductID;
            exceptionForm.Exception = e;

            General.InvokeManager.ShowDialogForm(exceptionForm);

            // Example: with canIgnore true and any result other than Abort, requestedAbort becomes
            // false. With canIgnore false it becomes true even when the dialog returned OK.
            requestedAbort = !canIgnore || exceptionForm.DialogResult == System.Windows.Forms.DialogResult.Abort;
        }

        /// <summary>
        /// Without a source name this always takes the system temp path branch.
        /// </summary>
        public static string GetTempFileName()
        {
            return GetTempFileName(null);
        }

        /// <summary>
        /// With UseSameFolderForTempFiles set and a non-empty source, "photo.jpg" becomes
        /// "photo.jpg.tmp" next to the source, and no file is created. Otherwise
        /// Path.GetTempFileName creates an empty file in the user's temp folder and returns its
        /// path.
        /// </summary>
        public static string GetTempFileName(string sourceFilename)
        {
            string filename = !string.IsNullOrEmpty(sourceFilename) && MainApplication.Configuration.UseSameFolderForTempFiles ?
                string.Format("{0}.tmp", sourceFilename) :
                System.IO.Path.GetTempFileName();
 
            return filename;
        }

        /// <summary>
        /// Gets the application location.
        /// </summary>
        public static string ApplicationLocation
        {
            get
            {
                // Read lazily from the active version key. This getter has no catch, so a missing
                // product or version key surfaces here as an exception.
                if (string.IsNullOrEmpty(MainApplication.applicationLocation))
                {
                    Microsoft.Win32.RegistryKey productKey = MainApplication.GetActiveVersionKey();
                    MainApplication.applicationLocation = productKey.GetValue("InstallLocation") as string;
                }

                return MainApplication.applicationLocation;
            }
        }

        /// <summary>
        /// Gets the application stage.
        /// </summary>
        public static string ApplicationStage
        {
            get
            {
                // Any exception during the lookup, such as one from a missing key, yields
                // "unknown" without caching it. A missing ProductStage value gives null, which is
                // returned and looked up again next time.
                if (string.IsNullOrEmpty(MainApplication.applicationStage))
                {
                    try
                    {
                        Microsoft.Win32.RegistryKey productKey = MainApplication.GetActiveVersionKey();
                        MainApplication.applicationStage = productKey.GetValue("ProductStage") as string;
                    }
                    catch
                    {
                        return "unknown";
                    }
                }

                return MainApplication.applicationStage;
            }
        }

        ///<summary>
        /// Returns the key of the active association
        ///</summary>
        ///<returns>Microsoft.Win32.RegistryKey (product key for the active association)</returns>
        public static Microsoft.Win32.RegistryKey GetActiveVersionKey()
        {
            string currentVersion;

            // Registry key names use the product name without spaces, so "Photo Suite" becomes
            // "PhotoSuite" under HKLM\SOFTWARE\Dranefen. The ActiveVersion value names the version
            // subkey, and that subkey is returned.
            string productID = MainApplication.ProductName.Replace(" ", string.Empty);
            // OpenSubKey returns null when the key does not exist, so without the product key the
            // GetValue call on the next line throws NullReferenceException.
            Microsoft.Win32.RegistryKey key =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Dranefen\" + productID);

            currentVersion = key.GetValue("ActiveVersion") as string;

            Microsoft.Win32.RegistryKey returnKey =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    string.Format(@"SOFTWARE\Dranefen\{0}\{1}", productID, currentVersion));

            // Callers only read values from this key. It is null when the version subkey named by
            // ActiveVersion does not exist.
            return returnKey;
        }

        /// <summary>
        /// Every ShowPrintDialog overload funnels into ShowPrintPreviewDialog, which chooses the
        /// SetImage overload by the runtime type of its object argument.
        /// </summary>
        public static void ShowPrintDialog(System.Drawing.Bitmap image, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            ShowPrintPreviewDialog(image, documentName, owner); 
        }

        public static void ShowPrintDialog(System.Collections.Generic.List<System.Drawing.Image> images, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            ShowPrintPreviewDialog(images, documentName, owner);
        }

        public static void ShowPrintDialog(string imagePath, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            ShowPrintPreviewDialog(imagePath, documentName, owner); 
        }

        public static void ShowPrintDialog(System.Collections.Generic.List<string> images, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            ShowPrintPreviewDialog(images, documentName, owner);
        }

        /// <summary>
        /// The keys and handler are wrapped in ImageListInformation so they can travel through the
        /// single object parameter and still be told apart from a plain image or path list.
        /// </summary>
        public static void ShowPrintDialog(System.Collections.Generic.List<object> keys,
            Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler handler, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            ShowPrintPreviewDialog(new ImageListInformation(keys, handler), documentName, owner);
        }

        /// <summary>
        /// The thumbnails and handler are wrapped in ImageDictionaryInformation for the same
        /// type-based dispatch in ShowPrintPreviewDialog.
        /// </summary>
        public static void ShowPrintDialog(System.Collections.Generic.Dictionary<object, System.Drawing.Image> thumbnails,
            Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler handler, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            ShowPrintPreviewDialog(new ImageDictionaryInformation(thumbnails, handler), documentName, owner);
        }

        /// <summary>
        /// Shows the print preview dialog.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="owner">The owner.</param>
        private static void ShowPrintPreviewDialog(object input, string documentName, System.Windows.Forms.IWin32Window owner)
        {
            // When no printer is installed, CheckAvailablePrinters has already told the user, and
            // no dialog is built or shown.
            if (!MainApplication.CheckAvailablePrinters(owner))
            {
                return;
            }

            if (MainApplication.printPreviewDialog == null)
            {
                MainApplication.printPreviewDialog = new Dranefen.GUI.Dialogs.PrintPreviewDialog();
            }

            // The skin color is applied on every show, so a color changed in the configuration
            // reaches the reused dialog.
            MainApplication.printPreviewDialog.SkinDesign.ApplyColorToAll(MainApplication.Configuration.SkinBaseColor);

            // Types are tested in order. A Bitmap matches the Image branch. An input matching none
            // of them, including null, sets no image here, and the dialog is still shown.
            if (input is System.Drawing.Image)
            {
                MainApplication.printPreviewDialog.SetImage(input as System.Drawing.Image);
            }
            else if (input is System.Collections.Generic.List<System.Drawing.Image>)
            {
                MainApplication.printPreviewDialog.SetImage(input as System.Collections.Generic.List<System.Drawing.Image>);
            }
            else if (input is string)
            {
                MainApplication.printPreviewDialog.SetImage(input as string);
            }
            else if (input is System.Collections.Generic.List<string>)
            {
                MainApplication.printPreviewDialog.SetImage(input as System.Collections.Generic.List<string>);
            }
            else if (input is ImageDictionaryInformation)
            {
                ImageDictionaryInformation info = input as ImageDictionaryInformation;
                MainApplication.printPreviewDialog.SetImage(info.Dictionary, info.Handler);
            }
            else if (input is ImageListInformation)
            {
                ImageListInformation info = input as ImageListInformation;
                MainApplication.printPreviewDialog.SetImage(info.Keys, info.Handler);
            }

            // ShowDialog is modal and returns only when the preview closes.
            MainApplication.printPreviewDialog.DocumentName = documentName;
            MainApplication.printPreviewDialog.ShowDialog(owner);
        }

        /// <summary>
        /// Shows the color dialog.
        /// </summary>
        /// <param name="selectedColor">Color of the selected.</param>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        public static System.Drawing.Color ShowColorDialog(System.Drawing.Color selectedColor, System.Windows.Forms.IWin32Window owner)
        {
            // Transparency is allowed by default.
            return ShowColorDialog(selectedColor, true, owner);
        }


        /// <summary>
        /// Returns the chosen color on OK and Color.Empty on any other result, so callers compare
        /// against Color.Empty to detect a cancel.
        /// </summary>
        public static System.Drawing.Color ShowColorDialog(System.Drawing.Color selectedColor, bool allowColorTransparency, System.Windows.Forms.IWin32Window owner)
        {
            if (MainApplication.colorDialog == null)
            {
                MainApplication.colorDialog = new Dranefen.GUI.Dialogs.ColorDialog();
                // Custom colors are connected only here, once, when the shared dialog is created.
                MainApplication.colorDialog.UseGlobalCustomColors();
            }

            // Both properties are set on every call because the dialog instance and its last
            // values are shared between callers.
            colorDialog.Color = selectedColor;
            colorDialog.AllowColorTransparency = allowColorTransparency;

            if (MainApplication.colorDialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
            {
                return MainApplication.colorDialog.Color;
            }

            return System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Sets the wallpaper.
        /// </summary>
        /// <param name="file">The file.</param>
        public static void SetWallpaper(string file, System.Windows.Forms.Control owner)
        {
            // Uses the Centered style.
            MainApplication.SetWallpaper(file, Dranefen.General.Windows.NativeMethods.Wallpaper.Style.Centered, owner);
        }

        /// <summary>
        /// Sets the wallpaper.
        /// </summary>
        /// <param name="file">The file.</param>
        public static void SetWallpaper(string file, Dranefen.General.Windows.NativeMethods.Wallpaper.Style style, System.Windows.Forms.Control owner)
        {
            // The user must confirm first, and answering No leaves the wallpaper unchanged. Any
            // exception is shown in an error box and does not propagate; this includes a relative
            // path, which the Uri constructor rejects.
            try
            {
                if (GUI.MsgBox.Show(string.Format("Do you want to use image {0} as you wallpaper?", file),
                    "set wallpaper", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, owner) == GUI.DialogResultType.Yes)
                {
                    // The path is wrapped in a Uri, so only an absolute path reaches
                    // Wallpaper.Set.
                    Dranefen.General.Windows.NativeMethods.Wallpaper.Set(new Uri(file), style);
                }
            }
            catch (Exception e)
            {
                GUI.MsgBox.Show(string.Format("Can not set wallpaper ({0}).", e.Message),
                    "Wallpaper not set", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, owner);
            }
        }

        /// <summary>
        /// Returns false after an information box when no printer is installed. The owner is passed
        /// on only if it is a Control; any other IWin32Window reaches the message box as null.
        /// </summary>
        public static bool CheckAvailablePrinters(System.Windows.Forms.IWin32Window owner)
        {
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                GUI.MsgBox.Show("There are no installed printers on your system!", "Print word counter",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information, owner as System.Windows.Forms.Control);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the user cancels the JPEG quality dialog, and parameters is then
        /// null. Formats other than JPEG and TIFF return true with null parameters.
        /// </summary>
        public static bool FillFormatParameters(System.Drawing.Imaging.ImageCodecInfo codecInfo,
            System.Windows.Forms.Control owner, out System.Drawing.Imaging.EncoderParameters parameters)
        {
            if (owner != null && owner.InvokeRequired)
            {
                // Control.Invoke copies nothing back into out arguments, so the callback receives
                // a nested array { parameters, succeeded } as its third argument. Because that
                // array is shared by reference, this method reads the callback's writes from it
                // afterwards.
                object[] args = new object[] { codecInfo, owner, new object[] { null, false } };

                // Invoke runs FillFormatParametersCallback on the owner's thread and waits, so the
                // results are in place when it returns.
                owner.Invoke(new FillFormatParametersInvoker(FillFormatParametersCallback), args);

                parameters = (args[2] as object[])[0] as System.Drawing.Imaging.EncoderParameters;
                return (bool)((args[2] as object[])[1]);
            }

            return InternalFillFormatParameters(codecInfo, owner, out parameters);
        }

        private static bool InternalFillFormatParameters(System.Drawing.Imaging.ImageCodecInfo codecInfo,
            System.Windows.Forms.Control owner, out System.Drawing.Imaging.EncoderParameters parameters)
        {
            // Starts null so that unlisted formats return true with no encoder parameters.
            parameters = null;

            if (codecInfo.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
            {
                // Encoder.Quality takes a long value, hence the type; every branch below
                // overwrites this starting value.
                long jpegQuality = 100;

                // Order of choice: quality remembered for the session gives the default without
                // asking. Otherwise the user is asked when AskForJpegQuality is set, and the
                // default is used when it is not.
                if (!MainApplication.Configuration.RememberJPEGQualityForThisSession)
                {
                    if (MainApplication.Configuration.AskForJpegQuality)
                    {
                        JPEGQualityParamsDialog dialog = new JPEGQualityParamsDialog();
                        dialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        dialog.ShowDialog(owner);

                        // Any result but OK stops here, returning false with parameters still null
                        // so nothing is encoded.
                        if (dialog.DialogResult != System.Windows.Forms.DialogResult.OK)
                        {
                            return false;
                        }

                        // The chosen QualityFactor becomes the GDI+ JPEG quality, which runs from
                        // 0 to 100.
                        jpegQuality = dialog.QualityFactor;
                    }
                    else
                    {
                        jpegQuality = MainApplication.Configuration.DefaultJPEGQuality;
                    }
                }
                else
                {
                    jpegQuality = MainApplication.Configuration.DefaultJPEGQuality;
                }

                // A single slot is enough because only the quality is set for JPEG.
                parameters = new System.Drawing.Imaging.EncoderParameters(1);

                System.Drawing.Imaging.EncoderParameter encodingParameter =
                    new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, jpegQuality);

                parameters.Param[0] = encodingParameter;
            }
            else if (codecInfo.FormatID == System.Drawing.Imaging.ImageFormat.Tiff.Guid)
            {
                // TIFF always gets LZW compression and shows no dialog.
                parameters = new System.Drawing.Imaging.EncoderParameters(1);
                System.Drawing.Imaging.EncoderParameter e =
                    new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)System.Drawing.Imaging.EncoderValue.CompressionLZW);

                parameters.Param[0] = e;
            }

            return true;
        }

        /// <summary>
        /// Runs on the owner's thread through FillFormatParametersInvoker and stores the out value
        /// in result[0] and the return value in result[1] for the waiting caller.
        /// </summary>
        private static void FillFormatParametersCallback(System.Drawing.Imaging.ImageCodecInfo codecInfo,
            System.Windows.Forms.Control owner, object[] result)
        {
            System.Drawing.Imaging.EncoderParameters parameters;
            bool succeeded = InternalFillFormatParameters(codecInfo, owner, out parameters);
            result[0] = parameters;
            result[1] = succeeded;
        }

        /// <summary>
        /// Forwards with force false, so nothing shows unless showDialog is already true.
        /// </summary>
        public static void ShowUpgradeNowDialog(System.Windows.Forms.Control owner, int featureID, ref bool showDialog)
        {
            ShowUpgradeNowDialog(owner, featureID, ref showDialog, false);
        }

        public static void ShowUpgradeNowDialog(System.Windows.Forms.Control owner, int featureID, ref bool showDialog, bool force)
        {
            // Returns at once unless showDialog is set or force is true.
            if (!force && !showDialog) return;

            if (owner != null && owner.InvokeRequired)
            {
                // Control.Invoke cannot pass ref arguments, so showDialog and force travel in an
                // array. parameters[0] is read back after the synchronous call.
                object[] parameters = new object[] { showDialog, force };
                owner.Invoke(new UpgradeNowDialogInvoker(InternaShowUpgradeNowDialog), new object[] { owner, featureID, parameters });
                showDialog = (bool)parameters[0];
            }
            else
            {
                InternaShowUpgradeNowDialog(owner, featureID, ref showDialog, force);
            }
        }


        /// <summary>
        /// Unpacks the array built by ShowUpgradeNowDialog, calls the ref overload and writes the
        /// possibly changed flag back into parameters[0].
        /// </summary>
        public static void InternaShowUpgradeNowDialog(System.Windows.Forms.Control owner, int featureID, object[] parameters)
        {
            bool showDialog = (bool)parameters[0];
            MainApplication.InternaShowUpgradeNowDialog(owner, featureID, ref showDialog, (bool)parameters[1]);
            parameters[0] = showDialog;
        }

        public static void InternaShowUpgradeNowDialog(System.Windows.Forms.Control owner,
            int featureID, ref bool showDialog, bool force)
        { /* do nothing */ }

        /// <summary>
        /// Gets the user info query string.
        /// </summary>
        /// <returns></returns>
        public static string GetUserInfoQueryString()
        {
            // Produces "UserID=<id>&CultureID=<LCID>", for example CultureID=1033 under US
            // English; values are inserted as they are.
            return string.Format("UserID={0}&CultureID={1}", 
                MainApplication.Configuration.UniqueID, System.Windows.Forms.Application.CurrentCulture.LCID);
        }

        /// <summary>
        /// Opens the addons link.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public static void OpenAddonsLink(System.Windows.Forms.Control owner)
        {

            // Any failure to start the link is swallowed, and no message is shown.
            try
            {
                System.Diagnostics.Process.Start(MainApplication.AddonsLink);
            }
            catch
            {
                return;
            }
        }

        public static void OpenLink(string link, System.Windows.Forms.Control owner)
        {
            try
            {
                // owner must not be null. Its cursor becomes the wait cursor here and is reset to
                // the default in finally, whether or not the start succeeds.
                owner.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // Process.Start with a URL hands it to the shell's default handler; an exception
                // is reported to the user as a warning.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(link));
            }
            catch(Exception e)
            {
                GUI.MsgBox.Show(string.Format("Can not open URL or connect to website ({0}). " +
                    "Please check if program has Internet access.", e.Message), "Connection error",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, owner);
            }
            finally
            {
                owner.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the introduction topic.
        /// </summary>
        public static void ShowHelp(System.Windows.Forms.Control owner)
        {
            ShowHelp(owner, ApplicationHelpTopics.Introduction);
        }

        public static void ShowHelp(System.Windows.Forms.Control owner, ApplicationHelpTopics topic)
        {
            // The address is the website constant, a slash and the query from GetTopicName, so the
            // Edit topic ends in "/?sourceQueryString=...&parameters=Modes.Edit.aspx".
            OpenLink(WebsiteLink + "/" + GetTopicName(topic), owner);
        }

        /// <summary>
        /// Maps a topic to its page name. The four mode topics use "Modes.", the panel topics
        /// "Panels.", and the slideshow, image viewer and preferences topics "Interface.".
        /// </summary>
        private static string GetTopicName(ApplicationHelpTopics item)
        {
            string topicName = null;

            switch (item)
            {
                case ApplicationHelpTopics.View:
                     topicName="Modes.View.aspx";
                     break;
                case ApplicationHelpTopics.Edit:
                    topicName = "Modes.Edit.aspx";
                    break;
                case ApplicationHelpTopics.Create:
                    topicName = "Modes.Create.aspx";
                    break;
                case ApplicationHelpTopics.Share:
                    topicName = "Modes.Share.aspx";
                    break;
                case ApplicationHelpTopics.EditFiltersArtwork:
                    topicName = "Panels.EditFiltersArtwork.aspx";
                    break;
                case ApplicationHelpTopics.EditMeta:
                    topicName = "Panels.EditMeta.aspx";
                    break;
                case ApplicationHelpTopics.EditHistory:
                    topicName = "Panels.EditHistory.aspx";
                    break;
                case ApplicationHelpTopics.EditCanvasCrop:
                    topicName = "Panels.EditCanvasCrop.aspx";
                    break;
                case ApplicationHelpTopics.EditCanvasResize:
                    topicName = "Panels.EditCanvasResize.aspx";
                    break;
                case ApplicationHelpTopics.EditCanvasRotate:
                    topicName = "Panels.EditCanvasRotate.aspx";
                    break;
                case ApplicationHelpTopics.ShareConnectToAccount:
                    topicName = "Panels.ShareConnectToAccount.aspx";
                    break;
                case ApplicationHelpTopics.ShareExploreCategories:
                    topicName = "Panels.ShareExploreCategories.aspx";
                    break;
                case ApplicationHelpTopics.ShareSearchDatabase:
                    topicName = "Panels.ShareSearchDatabase.aspx";
                    break;
                case ApplicationHelpTopics.ShareShowDetails:
                    topicName = "Panels.ShareShowDetails.aspx";
                    break;
                case ApplicationHelpTopics.CreateStartProject:
                    topicName = "Panels.CreateStartProject.aspx";
                    break;
                case ApplicationHelpTopics.CreateManagePages:
                    topicName = "Panels.CreateManagePages.aspx";
                    break;
                case ApplicationHelpTopics.CreateManageLayers:
                    topicName = "Panels.CreateManageLayers.aspx";
                    break;
                case ApplicationHelpTopics.CreatePreviewPanel:
                    topicName = "Panels.CreatePreview.aspx";
                    break;
                case ApplicationHelpTopics.ViewLocal:
                    topicName = "Panels.ViewLocal.aspx";
                    break;
                case ApplicationHelpTopics.ViewAlbums:
                    topicName = "Panels.ViewAlbums.aspx";
                    break;
                case ApplicationHelpTopics.ViewSearch:
                    topicName = "Panels.ViewSearch.aspx";
                    break;
                case ApplicationHelpTopics.ViewShowroom:
                    topicName = "Panels.ViewShowroom.aspx";
                    break;
                case ApplicationHelpTopics.ViewSlideshow:
                    topicName = "Interface.ViewSlideshow.aspx";
                    break;
                case ApplicationHelpTopics.ViewImageViewer:
                    topicName = "Interface.ViewImageViewer.aspx";
                    break;
                case ApplicationHelpTopics.ApplicationPreferences:
                    topicName = "Interface.ApplicationPreferences.aspx";
                    break;
                case ApplicationHelpTopics.Introduction:
                case ApplicationHelpTopics.Unknown:
                default:
                    break;
            }

            // Reached with a null name by Introduction, Unknown and any enum value not listed
            // above.
            if (string.IsNullOrEmpty(topicName))
            {
                topicName = "Introduction.AppIntroduction.aspx";
            }

            // The source page is always the introduction, and the topic travels as the parameters
            // value. For Edit the result is
            // "?sourceQueryString=/Help/UserGuides/EN/Introduction.AppIntroduction.aspx&parameters=Modes.Edit.aspx".
            // Introduction, None and unlisted topics fall back to the introduction page.
            return string.Format("?sourceQueryString={0}&parameters={1}", 
                "/Help/UserGuides/EN/Introduction.AppIntroduction.aspx", topicName);
        }

        /// <summary>
        /// Shows the backup dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="folders">The folders.</param>
        /// <param name="patterns">The patterns.</param>
        /// <param name="includeSubfolders">if set to <c>true</c> include subfolders.</param>
        public static void ShowBackupDialog(System.Windows.Forms.Control owner, string[] folders, string[] patterns, bool includeSubfolders)
        {
            // File lists from all folders are appended in folder order, and duplicates are not
            // removed.
            System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();

            foreach (string folder in folders)
            {
                // includeSubfolders selects AllDirectories or TopDirectoryOnly for every folder
                // alike.
                files.AddRange(General.Files.ListFilesRaw(folder, patterns, includeSubfolders ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly));
            }

            ShowBackupDialog(owner, files.ToArray());
        }

        /// <summary>
        /// Shows the backup dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="patterns">The patterns.</param>
        /// <param name="includeSubfolders">if set to <c>true</c> include subfolders.</param>
        public static void ShowBackupDialog(System.Windows.Forms.Control owner, string folder, string[] patterns, bool includeSubfolders)
        {
            // Single-folder form of the overload above, with the same search option rule.
            ShowBackupDialog(owner, General.Files.ListFilesRaw(folder, patterns,
                includeSubfolders ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly).ToArray());
        }

        /// <summary>
        /// Shows the backup dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="files">The files.</param>
        public static void ShowBackupDialog(System.Windows.Forms.Control owner, string[] files)
        {
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed
            // explicitly once the modal call returns.
            BoxNetServices.BackupDialog dialog = new BoxNetServices.BackupDialog(files);
            dialog.ShowDialog(owner);
            dialog.Dispose();
        }

        /// <summary>
        /// Handles the option at args[i] and returns false for anything else so the caller can
        /// process it; every handled option clears continueLoading. "-D" and "-FT" pass i by ref
        /// and leave it past the arguments they consume. "-E" and "-ETMP" only advance it by one,
        /// onto their sub-option.
        /// </summary>
        public static bool HandleCmdLineArgument(string[] args, ref int i, ref bool continueLoading)
        {
            bool handled = true;

            string option = args[i].Trim();
            switch (option)
            {
                // The sub-option after "-E" chooses the source: "-A" with a single file, or
                // "-ETMP" with a list file.
                case "-E":
                    i++;
                    LoadPrintSerialImages(args, i);
                    continueLoading = false;
                    break;

                // The argument after "-ETMP" must be "-A" with a file or "-ATMP" with a list file;
                // anything else does nothing.
                case "-ETMP":
                    LoadEmailSerialImages(args, ++i);
                    continueLoading = false;
                    break;
                // The argument after "-D" must itself be "-D" with a path or "-DT" with a list
                // file; LoadDropBox scans forward until one of them appears.
                case "-D":
                    i++;
                    LoadDropBox(args, ref i);
                    continueLoading = false;
                    break;
                case "-FT":
                    i++;
                    // Example: args { "-FT", "-F", "TIFF", "-FT", "list.tmp" } with i = 0 moves i
                    // to 1. LoadSliceList then reads the TIFF format, builds the dialog from
                    // list.tmp and leaves i at 5.
                    LoadSliceList(args, ref i);
                    continueLoading = false;
                    break;
                    
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        private static void LoadPrintSerialImages(string[] args, int index)
        {
            // Thumbnail quality is copied from the configuration before any image is loaded for
            // printing.
            Dranefen.Thumbnails.ThumbnailsManager.ThumbnailsQuality = global::Dranefen.Global.MainApplication.Configuration.ThumbnailsQuality;

            string[] files = null;
            string option = args[index].Trim();

            switch (option)
            {
                case "-A":
                {
                    string[] files1 = new string[1];
                    // The argument right after "-A" is the single file to print.
                    files1[0] = args[index + 1 - 0];
                    LoadPrintSerialImages(files1);
                    break;
                }
                
                case "-ETMP":
                    // The argument after "-ETMP" names a file holding the list of images. A null
                    // or empty result only shows a message, and nothing is printed.
                    files = General.Files.LoadListFromTemp(args[++index]);
                    if (files == null || files.Length == 0)
                    {
                        GUI.MsgBox.Show("No image files found.", "Email pictures", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                    else
                    {
                        LoadPrintSerialImages(files);
                    }

                    break;
            }
        }

        private static void LoadEmailSerialImages(string[] args, int i)
        {
            if (args[i].Trim() == "-A")
            {
                // Mails the single file named right after "-A".
                Dranefen.Global.Mail.ImageMailer.SendImages(new string[] { args[i + 1] }, null);
            }
            else if (args[i].Trim() == "-ATMP")
            {
                // The list file named after "-ATMP" supplies the attachments. A null or empty list
                // shows a message and sends nothing.
                string[] files = Dranefen.General.Files.LoadListFromTemp(args[++i]);
                if (files == null || files.Length == 0)
                {
                    Dranefen.GUI.MsgBox.Show("No image files found.", "Email pictures",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                    return;
                }

                Dranefen.Global.Mail.ImageMailer.SendImages(files, null);
            }
        }
        
        /// <summary>
        /// Scans forward from i until a "-FT" list builds the merge dialog or the arguments run
        /// out. A "-F" format counts only if it comes before that "-FT", because the loop stops
        /// once the dialog exists.
        /// </summary>
        private static void LoadSliceList(string[] args, ref int i)
        {
            string option = null;
            Dranefen.Global.ImageMerging.ImageMergingDialog dialog = null;
            System.Drawing.Imaging.ImageFormat format = null;

            while (i < args.Length && dialog == null)
            {
                switch ((option = args[i].Trim()))
                {
                    case "-F":
                        string formatName = args[++i].Trim();

                        // Only "TIFF" is recognized. Any other name leaves format as it was, which
                        // is null unless an earlier "-F TIFF" set it, and the value is passed to
                        // the dialog as it stands.
                        if (formatName == "TIFF")
                        {
                            format = System.Drawing.Imaging.ImageFormat.Tiff;
                        }

                        break;

                    case "-FT":
                        string[] files = General.Files.LoadListFromTemp(args[++i]);
                        // A null or empty list only warns; the dialog is still built with it, and
                        // that ends the loop.
                        if (files == null || files.Length == 0)
                        {
                            GUI.MsgBox.Show("No image files found.", "Print images", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }

                        dialog = new global::Dranefen.Global.ImageMerging.ImageMergingDialog(format, files);

                        break;

                    default:break;
                } 
                
                // Steps past the option or, when a value was read with ++i, past that value, so i
                // ends one past the last argument used.
                ++i;
            }

            if(dialog != null)
            {
                dialog.ShowInTaskbar = true;
                dialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

                dialog.SkinDesign.ApplyColorToAll(MainApplication.Configuration.SkinBaseColor);

                // Application.Run makes the dialog the thread's main form and blocks until it
                // closes. It throws if a message loop is already running on this thread.
                System.Windows.Forms.Application.Run(dialog);
            }
        }

        /// <summary>
        /// Works like LoadSliceList: "-D" with one path or "-DT" with a list file builds the backup
        /// dialog, which stops the scan and leaves i past the consumed arguments.
        /// </summary>
        private static void LoadDropBox(string[] args, ref int i)
        {
            string option = null;
            Dranefen.BoxNetServices.BackupDialog dialog = null;

            while (i < args.Length && dialog == null)
            {
                switch ((option = args[i].Trim()))
                {
                    case "-D":
                        dialog = new global::Dranefen.BoxNetServices.BackupDialog(new string[] { args[++i] });
                        break;

                    case "-DT":
                        string[] files = General.Files.LoadListFromTemp(args[++i]);
                        if (files == null || files.Length == 0)
                        {
                            // A null or empty list warns, but the dialog is still created with it.
                            GUI.MsgBox.Show("No image files found.", "DropBox", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }

                        dialog = new global::Dranefen.BoxNetServices.BackupDialog(files);
                        break;

                    default:
                        break;
                }

                ++i;
            }

            if (dialog != null)
            {
                dialog.ShowInTaskbar = true;
                dialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

                dialog.SkinDesign.ApplyColorToAll(MainApplication.Configuration.SkinBaseColor);

                // Runs its own message loop and blocks until the dialog closes, as in
                // LoadSliceList.
                System.Windows.Forms.Application.Run(dialog);
            }
        }

        /// <summary>
        /// Copies the array into a List&lt;string&gt; to reach the path-list print overload. One
        /// file uses its file name as the document name, several use "Serial print", and null or
        /// empty input does nothing.
        /// </summary>
        private static void LoadPrintSerialImages(string[] files)
        {
            if (files != null && files.Length > 0)
            {
                System.Collections.Generic.List<string> l = new System.Collections.Generic.List<string>(files.Length);
                l.AddRange(files);

                ShowPrintDialog(l, files.Length == 1 ? System.IO.Path.GetFileName(files[0]) : "Serial print", null);
            }
        }

        /// <summary>
        /// Returns true, after a stop message, when running in a Remote Desktop session, and false
        /// otherwise.
        /// </summary>
        public static bool IsTerminalSession()
        {
            if (System.Windows.Forms.SystemInformation.TerminalServerSession)
            {
                GUI.MsgBox.Show(System.Windows.Forms.Application.ProductName + " cannot be run using the 'Remote Desktop'" +
                    " function.\r\n\r\nPlease run the application directly on the server computer.", "Remote sessions are disabled",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the window metrics from the app config file.
        /// </summary>
        /// <param name="form">The form.</param>
        public static void LoadMainFormMetrics(System.Windows.Forms.Form form)
        {
            LoadMainFormMetrics(form, false);
        }

        /// <summary>
        /// Loads the window metrics from the app config file.
        /// </summary>
        /// <param name="form">The form.</param>
        public static void LoadMainFormMetrics(System.Windows.Forms.Form form, bool layoutSuspended)
        {
            // When the caller has already suspended layout, this method neither suspends nor
            // resumes it, and the caller keeps that pairing.
            if (!layoutSuspended)
            {
                form.SuspendLayout();
            }

            // Width and height
            form.Size = new System.Drawing.Size(MainApplication.Configuration.MainFormWindowWidth,
                MainApplication.Configuration.MainFormWindowHeight);

            System.Drawing.Point p = new System.Drawing.Point(
                MainApplication.Configuration.MainFormWindowLocationX,
                MainApplication.Configuration.MainFormWindowLocationY);

            // Then location, but check the visible bounds
            if ( Dranefen.General.Geometry.IsPointInRectangle( p, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea ) )
            {
                form.Location = p;
            }
            else
            {
                // Move the location if required
                form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            }


            // The state is applied after size and location, so those set the bounds the window
            // uses when it is in Normal state.
            form.WindowState = MainApplication.Configuration.MainFormWindowState;

            if (!layoutSuspended)
            {
                // ResumeLayout(true) performs the pending layout at once.
                form.ResumeLayout(true);
            }
        }

        
        public static void SaveMainFormMatrics(System.Windows.Forms.Form form)
        {
            // Bounds are stored only in Normal state, because a maximized or minimized form
            // reports bounds other than its normal ones. Saving while maximized keeps the last
            // normal bounds and records Maximized.
            if (form.WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                MainApplication.Configuration.MainFormWindowLocationX = form.Location.X;
                MainApplication.Configuration.MainFormWindowLocationY = form.Location.Y;
                MainApplication.Configuration.MainFormWindowWidth = form.Size.Width;
                MainApplication.Configuration.MainFormWindowHeight = form.Size.Height;
            }

            MainApplication.Configuration.MainFormWindowState = form.WindowState;
        }
        
        /// <summary>
        /// Gets the base address of the vendor's web services: the ServicesBaseUrl setting of the
        /// application configuration, or the vendor's own address when it is not set.
        /// </summary>
        public static string ServicesBaseUrl
        {
            get 
            {
                // Read from the configuration file on every access; nothing is cached.
                string baseUrl = GetSetting("ServicesBaseUrl");
                return string.IsNullOrEmpty(baseUrl) ? "http://services.example/Services/" : baseUrl;
            }
        }

        /// <summary>
        /// Reads a setting from the application configuration file: under Mono, System.Web may put
        /// its own configuration in place of the application's.
        /// </summary>
        internal static string GetSetting(string name)
        {
            // ConfigurationUserLevel.None opens the executable's own configuration file on each
            // call; a missing key gives null.
            System.Configuration.KeyValueConfigurationElement setting = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings[name];
            return setting == null ? null : setting.Value;
        }

        /// <summary>
        /// Notifies the application launch.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public static void NotifyLaunch(System.Windows.Forms.Form parent)
        {
            // The counter is raised before both checks, so the first launch sees 1.
            MainApplication.Configuration.TotalApplicationLaunches++;

            int v = 45;

            // With v = 45 the form appears on launches 3, 48, 93 and so on. Launches 1 and 2 give
            // remainders of -2 and -1 in C#, not 0.
            if ((MainApplication.Configuration.TotalApplicationLaunches - 3) % v == 0)
            {
                Dranefen.Global.Recommendation.VisionsSharerForm dialog = new Dranefen.Global.Recommendation.VisionsSharerForm();
                dialog.ShowDialog(parent);
            }

            // TimeSpan.Days counts whole days, so "> 1" needs at least 48 hours: 47 hours gives 1
            // and no report, while 48 hours gives 2 and a report. MinValue marks that no report
            // has been made yet.
            if (MainApplication.Configuration.LastPingTime == System.DateTime.MinValue ||
                    DateTime.Now.Subtract(MainApplication.Configuration.LastPingTime).Days > 1)
            {
                Dranefen.Global.UsageStatistics.UsageStatisticsManager.AddUsageInformation(
                    0, 0, 11, new Dranefen.Global.UsageStatistics.UsageParameter("LaunchesCounter", MainApplication.Configuration.TotalApplicationLaunches.ToString()));

                // The time is stored only after AddUsageInformation returns, so an exception there
                // leaves the old time and the next launch tries again.
                MainApplication.Configuration.LastPingTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Opens the uninstall page.
        /// </summary>
        public static void OpenUninstallPage()
        {
            // The page receives the user's unique ID and the product ID in its query string.
            string url = string.Format("http://www.privalor.com/UninstallReason?UserID={0}&ProductID={1}&Source=SelfUinstall",
                MainApplication.Configuration.UniqueID, global::Dranefen.Global.UsageStatistics.UsageStatisticsManager.ProductID);

            Dranefen.General.Web.Services.OpenUrl(url);
        }

        private sealed partial class ImageListInformation
        {
            private System.Collections.Generic.List<object> keys;
            private Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler handler;

            /// <summary>
            /// Keeps the key list and handler together so they pass through
            /// ShowPrintPreviewDialog's object parameter. The setters are private, so the pair is
            /// fixed once constructed.
            /// </summary>
            public ImageListInformation(System.Collections.Generic.List<object> keys, Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler handler) { Keys = keys; Handler = handler; }

            public System.Collections.Generic.List<object> Keys { get { return keys; } private set { keys = value; } }
            public Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler Handler { get { return handler; } private set { handler = value; } }
        }

        private sealed partial class ImageDictionaryInformation
        {
            private System.Collections.Generic.Dictionary<object, System.Drawing.Image> dictionary;
            private Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler handler;

            /// <summary>
            /// Thumbnails keyed by object, paired with the handler that the preview dialog receives
            /// with them.
            /// </summary>
            public ImageDictionaryInformation(System.Collections.Generic.Dictionary<object, System.Drawing.Image> dictionary, Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler handler) { Dictionary = dictionary; Handler = handler; }

            public System.Collections.Generic.Dictionary<object, System.Drawing.Image> Dictionary { get { return dictionary; } private set { dictionary = value; } }
            public Dranefen.GUI.Dialogs.PrintPreviewDialog.ImageRequestHandler Handler { get { return handler; } private set { handler = value; } }
        }

        private delegate void ExceptionDialogInvoker(Exception e, System.Windows.Forms.Form owner, ref bool requestedAbort, bool canIgnore);

        /// <summary>
        /// Signature of FillFormatParametersCallback, used for Control.Invoke.
        /// </summary>
        private delegate void FillFormatParametersInvoker(System.Drawing.Imaging.ImageCodecInfo codecInfo, System.Windows.Forms.Control owner, object[] result);

        /// <summary>
        /// Signature of the object[] overload of InternaShowUpgradeNowDialog, used for
        /// Control.Invoke.
        /// </summary>
        private delegate void UpgradeNowDialogInvoker(System.Windows.Forms.Control owner, int featureID, object[] parameters);
    }
}
