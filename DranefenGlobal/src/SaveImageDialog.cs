/*
 * Shows a preview of one of several bitmaps as it would look after encoding in a chosen image
 * format, and lets the user pick that format, its encoder settings and, optionally, a target file
 * path. The constructor fills the format list and builds the codec parameter panel while
 * isInitializing makes SaveFormatChanged return early, and OnShown renders the first preview. A
 * format change rebuilds the parameter panel through RefreshCodecPanel and then calls
 * UpdatePreview; an index change scales down a different source bitmap before updating the
 * preview. The preview encodes a scaled-down copy into a MemoryStream and decodes it back, so the
 * picture shows the encoder's effect. After the dialog closes, callers read TargetFormat, Codec,
 * Parameters, AutoExtension and SaveAs.
 */
namespace Dranefen.Global
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Windows.Forms;

    using Dranefen;
    using Dranefen.Imaging;
    using Dranefen.General;
    using Dranefen.General.Imaging;
    using Dranefen.GUI;
    using Panel = System.Windows.Forms.Panel;
    using PictureBox = System.Windows.Forms.PictureBox;
    using Dranefen.ImageTypes;
    using Dranefen.Thumbnails;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Represents the dialog for saving more images in one file.
    /// </summary>
    public sealed class SaveImageDialog : SkinnedForm
    {
        #region Private Fields (21) 

        // components
        private IContainer components;
        // panels
        private Panel SaveImageDialogSaveButtonsContainerPanel;

        // buttons, other
        private GUI.Button SaveImageDialogSaveButton;
        private GUI.Button SaveImageDialogCancelButton;

        private Panel SaveImageDialogPictureContainerPanel;
        private PictureBox SaveImageDialogPictureBox;
        /// <summary>
        /// One-based selector over srcBmps. Its minimum is 1 and the constructor sets its maximum
        /// to the bitmap count, so each value maps to the array slot Value - 1.
        /// </summary>
        private NumericUpDown SaveImageDialogImageIndex;
        private Label SaveImageDialogImageIndexTextLabel;
        private Label SaveImageDialogImageCountLabel;

        // format type
        private Panel SaveImageDialogBtnPanel;
        private GUI.IconButton SaveImageDialogQualityResetButton;
        private Panel SaveImageDialogParametersPanel;
        private Panel SaveImageDialogConfigurationContainerPanel;

        private Panel SaveImageDialogCodecPanel;
        private ComboBox SaveImageDialogFormatList;
        private Label SaveImageDialogFormatTextLabel;

        private Panel SaveImageDialogCheckBoxPanel;
        private GUI.CheckBox SaveImageDialogCheckBox;
        private Label SaveImageDialogPictureAreaLabel;

        private GUI.Components.ToolTip SaveImageDialogToolTip;
        private Panel SaveImageDialogPreviewPanel;

        private Panel SaveImageDialogNamePanel;
        private Label SaveImageDialogSaveAsLabel;
        private TextBox SaveImageDialogSaveAsText;
        private GUI.Button SaveImageDialogSaveAsButton;
        private GUI.Controls.VisionsSharer SaveImageDialogSharer;

        // format type
        private ImageFormat actFormat;

        // image
        private Bitmap srcBmp;
        /// <summary>
        /// Holds the encoder settings for the current format. It is a JPEGQualityParamsPanel for
        /// JPEG and a plain ImageTypeParameters for every other format, and it is replaced on each
        /// format change.
        /// </summary>
        private ImageTypeParameters codecParamsPanel;
        /// <summary>
        /// Backing stream of the current preview image. GDI+ needs the stream of an image made by
        /// Image.FromStream to stay open while the image is in use, so the stream is kept here and
        /// closed only when the next preview replaces it or the form closes.
        /// </summary>
        private MemoryStream previewImageStream;

        // for fixing the initializing
        private bool suppress_chkNamedChanged = true;
        /// <summary>
        /// True only while the constructor fills and selects the format list, so the
        /// SelectedIndexChanged handler does not run against a half-built dialog.
        /// </summary>
        private bool isInitializing;

        // images on indexes
        private Bitmap[] srcBmps;
        /// <summary>
        /// Starts empty, so File.Exists in DoSaveAction is false and no replace prompt appears
        /// until a path is set.
        /// </summary>
        private string saveAsTarget = string.Empty;

        // view save button bar
        private bool showSavePanel;

        #endregion Private Fields 

        #region Public Fields (1) 

        /// <summary>
        /// This control will be docked on the right side of the config panel.
        /// </summary>
        public Control ExtendedConfiguration;

        #endregion Public Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveImageDialog" />
        /// class.
        /// </summary>
        /// <param name="bitmaps">The bitmaps to save.</param>
        /// <param name="targetFormat">The format of the saved file.</param>
        /// <param name="showAutoExtension">
        /// Indicates whether the AutoExtension checkbox should be shown.
        /// </param>
        public SaveImageDialog( Bitmap[] bitmaps, ImageFormat targetFormat, bool showAutoExtension )
        {
            // Must run first, because every later step reads or writes controls that are created
            // here.
            this.InitializeComponent();

            // An empty array is rejected the same way as null, because later code always reads
            // srcBmps[0].
            if ( bitmaps == null || bitmaps.Length == 0 )
            {
                throw new ArgumentNullException( "bitmaps" );
            }

            // The checkbox and the field behind AutoExtension both start as true. Hiding the panel
            // therefore leaves AutoExtension true unless the checkbox changes elsewhere.
            if ( !showAutoExtension )
            {
                this.SaveImageDialogCheckBox.Checked = true;
                this.SaveImageDialogCheckBoxPanel.Visible = false;
            }

            this.srcBmps = bitmaps;
            // The index controls appear only when there is more than one bitmap; a single image
            // needs no selector.
            this.SaveImageDialogImageCountLabel.Visible =
                this.SaveImageDialogImageIndexTextLabel.Visible =
                    this.SaveImageDialogImageIndex.Visible = this.srcBmps.Length > 1;

            // The maximum equals the count. For example, with 3 bitmaps the selector allows 1 to
            // 3, and the label below shows "3".
            this.SaveImageDialogImageIndex.Maximum = this.srcBmps.Length;
            this.SaveImageDialogImageCountLabel.Text = String.Format(
                "{0}", this.SaveImageDialogImageIndex.Maximum.ToString() );

            // With no requested format, the encoding of the first bitmap is used, so the dialog
            // opens on that bitmap's own format.
            if ( targetFormat != null )
            {
                this.actFormat = targetFormat;
            }
            else
            {
                this.actFormat = this.srcBmps[0].RawFormat;
            }

            // Only the scaled-down copy of the bitmap on display is kept. The originals in srcBmps
            // are passed to ResizeBitmap and are not replaced.
            this.srcBmp = this.ResizeBitmap( this.srcBmps[0] );

            // Selecting an index below raises SelectedIndexChanged. This flag makes
            // SaveFormatChanged skip that event, which is why RefreshCodecPanel is called directly
            // here.
            this.isInitializing = true;

            this.RefreshCodecPanel();

            // init combobox
            String[] formatNames = Extensions.GetSupportedImageFilesTitles();

            foreach ( String format in formatNames )
            {
                this.SaveImageDialogFormatList.Items.
                    Add( new ImageFormatObject( format, Extensions.GetFormatExtensions( format ), Extensions.GetFormatExtensionsArray( format ) ) );
            }

            // GetTypeIndex returns fixed positions, so this selection depends on the order in
            // which GetSupportedImageFilesTitles returns the titles.
            this.SaveImageDialogFormatList.SelectedIndex = GetTypeIndex( this.actFormat );

            this.isInitializing = false;
        } // SaveImageDialog( Bitmap[], ImageFormat, bool )

        #endregion Constructors 

        #region Protected Methods (3) 

        /// <summary>
        /// Overrides dispose method to reflect disposing of container.
        /// </summary>
        /// <param name="disposing">
        /// Indicates whether to dispose the container.
        /// </param>
        protected override void Dispose( bool disposing )
        {
            // Only the managed path disposes the component container; the base class still runs in
            // both cases.
            if ( disposing )
            {
                if ( this.components != null )
                {
                    this.components.Dispose();
                }
            } // if ( disposing )

            base.Dispose( disposing );
        } // Dispose( bool )

        /// <summary>
        /// Overrides <see cref="System.Windows.Forms.Form.OnClosed" />.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs" /> object.</param>
        protected override void OnClosed( EventArgs e )
        {
            base.OnClosed( e );

            // Closes the stream behind the last preview image, which UpdatePreview leaves open
            // while that image is on screen.
            if ( this.previewImageStream != null )
            {
                this.previewImageStream.Close();
            }
        } // OnClosed( EventArgs )

        /// <summary>
        /// Overrides <see cref="System.Windows.Forms.Form.OnShown" />.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs" /> object.</param>
        protected override void OnShown( EventArgs e )
        {
            // The first preview is rendered here rather than in the constructor, so it is built
            // when the form first appears.
            this.UpdatePreview();

            base.OnShown( e );
        }

        #endregion Protected Methods 

        #region Private Methods (11) 

        /// <summary>
        /// Initializes controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SaveImageDialogSaveButtonsContainerPanel = new Panel();
            this.SaveImageDialogImageIndexTextLabel = new Label();
            this.SaveImageDialogImageCountLabel = new Label();
            this.SaveImageDialogImageIndex = new NumericUpDown();
            this.SaveImageDialogSaveButton = new Dranefen.GUI.Button();
            this.SaveImageDialogCancelButton = new Dranefen.GUI.Button();
            this.SaveImageDialogPictureContainerPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogPictureAreaLabel = new System.Windows.Forms.Label();
            this.SaveImageDialogPictureBox = new System.Windows.Forms.PictureBox();
            this.SaveImageDialogParametersPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogBtnPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogQualityResetButton = new Dranefen.GUI.IconButton();
            this.SaveImageDialogCheckBoxPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogCheckBox = new Dranefen.GUI.CheckBox();
            this.SaveImageDialogCodecPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogFormatList = new System.Windows.Forms.ComboBox();
            this.SaveImageDialogFormatTextLabel = new System.Windows.Forms.Label();
            this.SaveImageDialogConfigurationContainerPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogToolTip = new Dranefen.GUI.Components.ToolTip();
            this.SaveImageDialogPreviewPanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogNamePanel = new System.Windows.Forms.Panel();
            this.SaveImageDialogSaveAsLabel = new System.Windows.Forms.Label();
            this.SaveImageDialogSaveAsText = new System.Windows.Forms.TextBox();
            this.SaveImageDialogSaveAsButton = new Dranefen.GUI.Button();
            this.SaveImageDialogSharer = new Dranefen.GUI.Controls.VisionsSharer();
            this.ContainerPanel.SuspendLayout();
            this.SaveImageDialogSaveButtonsContainerPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize) ( this.SaveImageDialogImageIndex ) ).BeginInit();
            this.SaveImageDialogPictureContainerPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize) ( this.SaveImageDialogPictureBox ) ).BeginInit();
            this.SaveImageDialogBtnPanel.SuspendLayout();
            this.SaveImageDialogCheckBoxPanel.SuspendLayout();
            this.SaveImageDialogCodecPanel.SuspendLayout();
            this.SaveImageDialogConfigurationContainerPanel.SuspendLayout();
            this.SaveImageDialogPreviewPanel.SuspendLayout();
            this.SaveImageDialogNamePanel.SuspendLayout();
            this.SuspendLayout();

            this.ContainerPanel.Controls.Add( this.SaveImageDialogPreviewPanel );
            this.ContainerPanel.Controls.Add( this.SaveImageDialogNamePanel );
            this.ContainerPanel.Controls.Add( this.SaveImageDialogConfigurationContainerPanel );
            this.ContainerPanel.Controls.Add( this.SaveImageDialogBtnPanel );
            this.ContainerPanel.Controls.Add( this.SaveImageDialogSaveButtonsContainerPanel );
            this.ContainerPanel.Size = new System.Drawing.Size( 640, 468 );
            this.SaveImageDialogToolTip.SetToolTip( this.ContainerPanel, string.Empty );
            // SaveButtonsContainerPanel
            // 
            this.SaveImageDialogSaveButtonsContainerPanel.BackColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ) );
            this.SaveImageDialogSaveButtonsContainerPanel.Controls.Add( this.SaveImageDialogSharer );
            this.SaveImageDialogSaveButtonsContainerPanel.Controls.Add( this.SaveImageDialogImageIndexTextLabel );
            this.SaveImageDialogSaveButtonsContainerPanel.Controls.Add( this.SaveImageDialogImageCountLabel );
            this.SaveImageDialogSaveButtonsContainerPanel.Controls.Add( this.SaveImageDialogImageIndex );
            this.SaveImageDialogSaveButtonsContainerPanel.Controls.Add( this.SaveImageDialogSaveButton );
            this.SaveImageDialogSaveButtonsContainerPanel.Controls.Add( this.SaveImageDialogCancelButton );
            this.SaveImageDialogSaveButtonsContainerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SaveImageDialogSaveButtonsContainerPanel.Location = new System.Drawing.Point( 0, 438 );
            this.SaveImageDialogSaveButtonsContainerPanel.Name = "SaveButtonsContainerPanel";
            this.SaveImageDialogSaveButtonsContainerPanel.Size = new System.Drawing.Size( 640, 30 );
            this.SaveImageDialogSaveButtonsContainerPanel.TabIndex = 1;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogSaveButtonsContainerPanel, string.Empty );
            // 
            // SaveImageDialogImageIndexTextLabel
            // 
            this.SaveImageDialogImageIndexTextLabel.AutoSize = true;
            this.SaveImageDialogImageIndexTextLabel.Location = new System.Drawing.Point( 152, 9 );
            this.SaveImageDialogImageIndexTextLabel.Name = "SaveImageDialogImageIndexTextLabel";
            this.SaveImageDialogImageIndexTextLabel.Size = new System.Drawing.Size( 31, 13 );
            this.SaveImageDialogImageIndexTextLabel.TabIndex = 4;
            this.SaveImageDialogImageIndexTextLabel.Text = "Index:";
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogImageIndexTextLabel, string.Empty );
            // 
            // SaveImageDialogImageCountLabel
            // 
            this.SaveImageDialogImageCountLabel.AutoSize = true;
            this.SaveImageDialogImageCountLabel.Location = new System.Drawing.Point( 226, 9 );
            this.SaveImageDialogImageCountLabel.Name = "SaveImageDialogImageCountLabel";
            this.SaveImageDialogImageCountLabel.Size = new System.Drawing.Size( 26, 13 );
            this.SaveImageDialogImageCountLabel.TabIndex = 3;
            this.SaveImageDialogImageCountLabel.Text = "from";
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogImageCountLabel, string.Empty );
            // 
            // SaveImageDialogImageIndex
            // 
            this.SaveImageDialogImageIndex.Location = new System.Drawing.Point( 184, 7 );
            this.SaveImageDialogImageIndex.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.SaveImageDialogImageIndex.Name = "SaveImageDialogImageIndex";
            this.SaveImageDialogImageIndex.Size = new System.Drawing.Size( 42, 20 );
            this.SaveImageDialogImageIndex.TabIndex = 2;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogImageIndex, string.Empty );
            this.SaveImageDialogImageIndex.Value = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.SaveImageDialogImageIndex.ValueChanged += new System.EventHandler( this.SaveImageDialogImageIndexValueChanged );
            // 
            // SaveImageDialogSaveButton
            // 
            this.SaveImageDialogSaveButton.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.SaveImageDialogSaveButton.BaseColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ) );
            this.SaveImageDialogCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.SaveImageDialogSaveButton.Image = null;
            this.SaveImageDialogSaveButton.Location = new System.Drawing.Point( 494, 5 );
            this.SaveImageDialogSaveButton.Name = "SaveButton";
            this.SaveImageDialogSaveButton.Size = new System.Drawing.Size( 70, 22 );
            this.SaveImageDialogSaveButton.SkinPath = "Dranefen.GUI.Design.Buttons.SmallButtonSkin.cs";
            this.SaveImageDialogSaveButton.TabIndex = 1;
            this.SaveImageDialogSaveButton.Text = "Save";
            this.SaveImageDialogSaveButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogSaveButton, string.Empty );
            // 
            // SaveImageDialogCancelButton
            // 
            this.SaveImageDialogCancelButton.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.SaveImageDialogCancelButton.BaseColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ) );
            this.SaveImageDialogCancelButton.Image = null;
            this.SaveImageDialogCancelButton.Location = new System.Drawing.Point( 567, 5 );
            this.SaveImageDialogCancelButton.Name = "CancelButton";
            this.SaveImageDialogCancelButton.Size = new System.Drawing.Size( 70, 22 );
            this.SaveImageDialogCancelButton.SkinPath = "Dranefen.GUI.Design.Buttons.SmallButtonSkin.cs";
            this.SaveImageDialogCancelButton.TabIndex = 2;
            this.SaveImageDialogCancelButton.Text = "Cancel";
            this.SaveImageDialogCancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogCancelButton, string.Empty );
            this.SaveImageDialogSaveButton.Click += new System.EventHandler( this.CancelButtonClick );
            // 
            // SaveImageDialogPictureContainerPanel
            // 
            this.SaveImageDialogPictureContainerPanel.Controls.Add( this.SaveImageDialogPictureAreaLabel );
            this.SaveImageDialogPictureContainerPanel.Controls.Add( this.SaveImageDialogPictureBox );
            this.SaveImageDialogPictureContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SaveImageDialogPictureContainerPanel.Location = new System.Drawing.Point( 0, 0 );
            this.SaveImageDialogPictureContainerPanel.Name = "SaveImageDialogPictureContainerPanel";
            this.SaveImageDialogPictureContainerPanel.Size = new System.Drawing.Size( 640, 316 );
            this.SaveImageDialogPictureContainerPanel.TabIndex = 0;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogPictureContainerPanel, string.Empty );
            // 
            // SaveImageDialogPictureAreaLabel
            // 
            this.SaveImageDialogPictureAreaLabel.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.SaveImageDialogPictureAreaLabel.Location = new System.Drawing.Point( 18, 16 );
            this.SaveImageDialogPictureAreaLabel.Name = "SaveImageDialogPictureAreaLabel";
            this.SaveImageDialogPictureAreaLabel.Size = new System.Drawing.Size( 607, 286 );
            this.SaveImageDialogPictureAreaLabel.TabIndex = 0;
            this.SaveImageDialogPictureAreaLabel.Text = "N A H L E D";
            this.SaveImageDialogPictureAreaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogPictureAreaLabel, string.Empty );
            this.SaveImageDialogPictureAreaLabel.Visible = false;
            // 
            // SaveImageDialogPictureBox
            // 
            this.SaveImageDialogPictureBox.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.SaveImageDialogPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.SaveImageDialogPictureBox.Location = new System.Drawing.Point( 7, 6 );
            this.SaveImageDialogPictureBox.Name = "SaveImageDialogPictureBox";
            this.SaveImageDialogPictureBox.Size = new System.Drawing.Size( 626, 304 );
            this.SaveImageDialogPictureBox.TabIndex = 0;
            this.SaveImageDialogPictureBox.TabStop = false;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogPictureBox, string.Empty );
            // 
            // SaveImageDialogParametersPanel
            // 
            this.SaveImageDialogParametersPanel.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.SaveImageDialogParametersPanel.Location = new System.Drawing.Point( 0, 2 );
            this.SaveImageDialogParametersPanel.Name = "SaveImageDialogParametersPanel";
            this.SaveImageDialogParametersPanel.Size = new System.Drawing.Size( 604, 56 );
            this.SaveImageDialogParametersPanel.TabIndex = 0;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogParametersPanel, string.Empty );
            // 
            // SaveImageDialogBtnPanel
            // 
            this.SaveImageDialogBtnPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.SaveImageDialogBtnPanel.Controls.Add( this.SaveImageDialogQualityResetButton );
            this.SaveImageDialogBtnPanel.Controls.Add( this.SaveImageDialogParametersPanel );
            this.SaveImageDialogBtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SaveImageDialogBtnPanel.Location = new System.Drawing.Point( 0, 378 );
            this.SaveImageDialogBtnPanel.Name = "SaveImageDialogBtnPanel";
            this.SaveImageDialogBtnPanel.Size = new System.Drawing.Size( 640, 60 );
            this.SaveImageDialogBtnPanel.TabIndex = 1;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogBtnPanel, string.Empty );
            // 
            // SaveImageDialogQualityResetButton
            // 
            this.SaveImageDialogQualityResetButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.SaveImageDialogQualityResetButton.BaseColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ) );
            this.SaveImageDialogQualityResetButton.Image = ( (System.Drawing.Image) ( DynamicResources.ResetIconBig ) );
            this.SaveImageDialogQualityResetButton.Location = new System.Drawing.Point( 604, 0 );
            this.SaveImageDialogQualityResetButton.Name = "SaveImageDialogQualityResetButton";
            this.SaveImageDialogQualityResetButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
            this.SaveImageDialogQualityResetButton.Size = new System.Drawing.Size( 32, 32 );
            this.SaveImageDialogQualityResetButton.SkinPath = "Designs.ResetIconSkin.cs";
            this.SaveImageDialogQualityResetButton.TabIndex = 1;
            this.SaveImageDialogQualityResetButton.Text = "";
            this.SaveImageDialogQualityResetButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogQualityResetButton, string.Empty );
            this.SaveImageDialogQualityResetButton.Click += new System.EventHandler( ( sender, e ) => { if (codecParamsPanel != null) codecParamsPanel.ResetSettings(); } );
            // 
            // SaveImageDialogCheckBoxPanel
            // 
            this.SaveImageDialogCheckBoxPanel.Controls.Add( this.SaveImageDialogCheckBox );
            this.SaveImageDialogCheckBoxPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.SaveImageDialogCheckBoxPanel.Location = new System.Drawing.Point( 457, 0 );
            this.SaveImageDialogCheckBoxPanel.Name = "SaveImageDialogCheckBoxPanel";
            this.SaveImageDialogCheckBoxPanel.Size = new System.Drawing.Size( 183, 31 );
            this.SaveImageDialogCheckBoxPanel.TabIndex = 1;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogCheckBoxPanel, string.Empty );
            // 
            // SaveImageDialogCheckBox
            // 
            this.SaveImageDialogCheckBox.BaseColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ) );
            this.SaveImageDialogCheckBox.Checked = true;
            this.SaveImageDialogCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SaveImageDialogCheckBox.Location = new System.Drawing.Point( 7, 7 );
            this.SaveImageDialogCheckBox.Name = "SaveImageDialogCheckBox";
            this.SaveImageDialogCheckBox.Pushed = false;
            this.SaveImageDialogCheckBox.Size = new System.Drawing.Size( 174, 17 );
            this.SaveImageDialogCheckBox.SkinPath = "Designs.BasicCheckBox.cs";
            this.SaveImageDialogCheckBox.TabIndex = 0;
            this.SaveImageDialogCheckBox.Text = "BasicCheckBox";
            this.SaveImageDialogCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SaveImageDialogCheckBox.ThreeState = false;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogCheckBox, string.Empty );
            this.SaveImageDialogCheckBox.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler( ( sender, e ) =>
                {
                    this.suppress_chkNamedChanged = this.SaveImageDialogCheckBox.Checked;
                    if ( AutoExtension )
                    {
                        try
                        {
                            this.SaveAs = Path.ChangeExtension( this.SaveAs, ( (ImageFormatObject) this.SaveImageDialogFormatList.SelectedItem ).Extensions[0] );
                        }
                        catch { }
                    }
                } );
            // 
            // SaveImageDialogCodecPanel
            // 
            this.SaveImageDialogCodecPanel.Controls.Add( this.SaveImageDialogFormatList );
            this.SaveImageDialogCodecPanel.Controls.Add( this.SaveImageDialogFormatTextLabel );
            this.SaveImageDialogCodecPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SaveImageDialogCodecPanel.Location = new System.Drawing.Point( 0, 0 );
            this.SaveImageDialogCodecPanel.Name = "SaveImageDialogCodecPanel";
            this.SaveImageDialogCodecPanel.Size = new System.Drawing.Size( 457, 31 );
            this.SaveImageDialogCodecPanel.TabIndex = 0;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogCodecPanel, string.Empty );
            // 
            // SaveImageDialogFormatList
            // 
            this.SaveImageDialogFormatList.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.SaveImageDialogFormatList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SaveImageDialogFormatList.FormattingEnabled = true;
            this.SaveImageDialogFormatList.Location = new System.Drawing.Point( 51, 5 );
            this.SaveImageDialogFormatList.Name = "SaveImageDialogFormatList";
            this.SaveImageDialogFormatList.Size = new System.Drawing.Size( 400, 21 );
            this.SaveImageDialogFormatList.TabIndex = 0;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogFormatList, string.Empty );
            this.SaveImageDialogFormatList.SelectedIndexChanged += new System.EventHandler( this.SaveFormatChanged );
            // 
            // SaveImageDialogFormatTextLabel
            // 
            this.SaveImageDialogFormatTextLabel.AutoSize = true;
            this.SaveImageDialogFormatTextLabel.Location = new System.Drawing.Point( 4, 8 );
            this.SaveImageDialogFormatTextLabel.Name = "SaveImageDialogFormatTextLabel";
            this.SaveImageDialogFormatTextLabel.Size = new System.Drawing.Size( 45, 13 );
            this.SaveImageDialogFormatTextLabel.TabIndex = 1;
            this.SaveImageDialogFormatTextLabel.Text = "Format:";
            this.SaveImageDialogFormatTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogFormatTextLabel, string.Empty );
            // 
            // SaveImageDialogConfigurationContainerPanel
            // 
            this.SaveImageDialogConfigurationContainerPanel.BackColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ) );
            this.SaveImageDialogConfigurationContainerPanel.Controls.Add( this.SaveImageDialogCodecPanel );
            this.SaveImageDialogConfigurationContainerPanel.Controls.Add( this.SaveImageDialogCheckBoxPanel );
            this.SaveImageDialogConfigurationContainerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SaveImageDialogConfigurationContainerPanel.Location = new System.Drawing.Point( 0, 347 );
            this.SaveImageDialogConfigurationContainerPanel.Name = "SaveImageDialogConfigurationContainerPanel";
            this.SaveImageDialogConfigurationContainerPanel.Size = new System.Drawing.Size( 640, 31 );
            this.SaveImageDialogConfigurationContainerPanel.TabIndex = 4;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogConfigurationContainerPanel, string.Empty );
            // 
            // SaveImageDialogPreviewPanel
            // 
            this.SaveImageDialogPreviewPanel.Controls.Add( this.SaveImageDialogPictureContainerPanel );
            this.SaveImageDialogPreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SaveImageDialogPreviewPanel.Location = new System.Drawing.Point( 0, 31 );
            this.SaveImageDialogPreviewPanel.Name = "SaveImageDialogPreviewPanel";
            this.SaveImageDialogPreviewPanel.Size = new System.Drawing.Size( 640, 316 );
            this.SaveImageDialogPreviewPanel.TabIndex = 2;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogPreviewPanel, string.Empty );
            // 
            // SaveImageDialogNamePanel
            // 
            this.SaveImageDialogNamePanel.BackColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ) );
            this.SaveImageDialogNamePanel.Controls.Add( this.SaveImageDialogSaveAsLabel );
            this.SaveImageDialogNamePanel.Controls.Add( this.SaveImageDialogSaveAsText );
            this.SaveImageDialogNamePanel.Controls.Add( this.SaveImageDialogSaveAsButton );
            this.SaveImageDialogNamePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.SaveImageDialogNamePanel.Location = new System.Drawing.Point( 0, 0 );
            this.SaveImageDialogNamePanel.Name = "SaveImageDialogNamePanel";
            this.SaveImageDialogNamePanel.Size = new System.Drawing.Size( 640, 31 );
            this.SaveImageDialogNamePanel.TabIndex = 0;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogNamePanel, string.Empty );
            this.SaveImageDialogNamePanel.Visible = false;
            // 
            // SaveImageDialogSaveAsLabel
            // 
            this.SaveImageDialogSaveAsLabel.AutoSize = true;
            this.SaveImageDialogSaveAsLabel.Location = new System.Drawing.Point( 4, 8 );
            this.SaveImageDialogSaveAsLabel.Name = "SaveImageDialogSaveAsLabel";
            this.SaveImageDialogSaveAsLabel.Size = new System.Drawing.Size( 53, 13 );
            this.SaveImageDialogSaveAsLabel.TabIndex = 2;
            this.SaveImageDialogSaveAsLabel.Text = "Save as:";
            this.SaveImageDialogSaveAsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogSaveAsLabel, string.Empty );
            // 
            // SaveImageDialogSaveAsText
            // 
            this.SaveImageDialogSaveAsText.Location = new System.Drawing.Point( 63, 5 );
            this.SaveImageDialogSaveAsText.Name = "SaveImageDialogSaveAsText";
            this.SaveImageDialogSaveAsText.ReadOnly = true;
            this.SaveImageDialogSaveAsText.Size = new System.Drawing.Size( 487, 20 );
            this.SaveImageDialogSaveAsText.TabIndex = 0;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogSaveAsText, string.Empty );
            // 
            // SaveImageDialogSaveAsButton
            // 
            this.SaveImageDialogSaveAsButton.BaseColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ), ( (int) ( ( (byte) ( 20 ) ) ) ) );
            this.SaveImageDialogSaveAsButton.Image = null;
            this.SaveImageDialogSaveAsButton.Location = new System.Drawing.Point( 556, 4 );
            this.SaveImageDialogSaveAsButton.Name = "SaveImageDialogSaveAsButton";
            this.SaveImageDialogSaveAsButton.Size = new System.Drawing.Size( 80, 22 );
            this.SaveImageDialogSaveAsButton.SkinPath = "Dranefen.GUI.Design.Buttons.SmallButtonSkin.cs";
            this.SaveImageDialogSaveAsButton.TabIndex = 1;
            this.SaveImageDialogSaveAsButton.Text = "...";
            this.SaveImageDialogSaveAsButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogSaveAsButton, string.Empty );
            this.SaveImageDialogSaveAsButton.Click += new System.EventHandler( this.SaveAsDialogClick );
            // 
            // SaveImageDialogSharer
            // 
            this.SaveImageDialogSharer.Location = new System.Drawing.Point( 4, 3 );
            this.SaveImageDialogSharer.Name = "SaveImageDialogSharer";
            this.SaveImageDialogSharer.Size = new System.Drawing.Size( 125, 24 );
            this.SaveImageDialogSharer.TabIndex = 5;
            this.SaveImageDialogToolTip.SetToolTip( this.SaveImageDialogSharer, string.Empty );
            // 
            // SaveImageDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SaveImageDialogCancelButton;
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size( 650, 500 );
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size( 1290, 745 );
            this.Name = "SaveImageDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save as";
            this.KeyPress += ( sender, e ) => { if ( e.KeyChar == (char) Keys.Return ) { e.Handled = true; this.DoSaveAction(); } };
            this.ContainerPanel.ResumeLayout( false );
            this.SaveImageDialogSaveButtonsContainerPanel.ResumeLayout( false );
            this.SaveImageDialogSaveButtonsContainerPanel.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize) ( this.SaveImageDialogImageIndex ) ).EndInit();
            this.SaveImageDialogPictureContainerPanel.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize) ( this.SaveImageDialogPictureBox ) ).EndInit();
            this.SaveImageDialogBtnPanel.ResumeLayout( false );
            this.SaveImageDialogBtnPanel.PerformLayout();
            this.SaveImageDialogCheckBoxPanel.ResumeLayout( false );
            this.SaveImageDialogCheckBoxPanel.PerformLayout();
            this.SaveImageDialogCodecPanel.ResumeLayout( false );
            this.SaveImageDialogCodecPanel.PerformLayout();
            this.SaveImageDialogConfigurationContainerPanel.ResumeLayout( false );
            this.SaveImageDialogPreviewPanel.ResumeLayout( false );
            this.SaveImageDialogNamePanel.ResumeLayout( false );
            this.SaveImageDialogNamePanel.PerformLayout();
            this.ResumeLayout( false );
        } // InitializeComponent()

        /// <summary>
        /// This control will be docked on the right side of the preview panel.
        /// </summary>
        /// <param name="configUserControl">The configuration control.</param>
        public void SetExtendedConfiguration( Control configUserControl )
        {
            // Docked right, so it takes a strip beside the Fill-docked picture container inside
            // the preview panel.
            configUserControl.Dock = DockStyle.Right;
            configUserControl.BackColor = Color.FromArgb( 235, 235, 235 );
            this.SaveImageDialogPreviewPanel.SuspendLayout();
            this.SaveImageDialogPreviewPanel.Controls.Add( configUserControl );
            // The child index sets the docking order relative to the picture container, which
            // decides how the two share the panel.
            this.SaveImageDialogPreviewPanel.Controls.SetChildIndex( configUserControl, 2 );
            this.SaveImageDialogPreviewPanel.ResumeLayout( true );
        } // SetExtendedConfiguration( Control )

        /// <summary>
        /// Resize bitmap by thumbnailing for preview.
        /// </summary>
        /// <param name="original">The bitmap to resize.</param>
        /// <returns>The resized bitmap.</returns>
        private Bitmap ResizeBitmap( Bitmap original )
        {
            // The target size is the picture box size clamped to the original, so images are never
            // enlarged. For example, a 400x1000 image in a 626x304 box gets a 400x304 target,
            // which the Fit mode then fills.
            Size newSize = this.SaveImageDialogPictureBox.Size;

            newSize.Height = Math.Min( original.Height, newSize.Height );
            newSize.Width = Math.Min( original.Width, newSize.Width );

            ThumbnailAttributes tAtt = new ThumbnailAttributes( newSize, ThumbnailFitTypes.Fit );
            // The ratio uses the full box size, not the clamped one. For a 3000x2000 image it is
            // min(626/3000, 304/2000) = 0.152, which is below 0.25 and selects bicubic.
            double ratio = Math.Min( (double) SaveImageDialogPictureBox.Width / (double) original.Width, (double) SaveImageDialogPictureBox.Height / (double) original.Height );

            if ( ratio < 0.25 )
            {
                tAtt.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            else if ( ratio < 0.5 )
            {
                tAtt.InterpolationMode = InterpolationMode.HighQualityBilinear;
            }
            else
            {
                // Also covers images smaller than the box, where the ratio is above 1.
                tAtt.InterpolationMode = InterpolationMode.High;
            }
            // Empty margins are painted in the picture box's own back colour.
            tAtt.BackgroundBrush = new SolidBrush( this.SaveImageDialogPictureBox.BackColor );
            tAtt.LeaveEmptyRegions = false;

            // Returns a new bitmap. The index handler disposes the previous one before storing the
            // next.
            return ThumbnailCreator.FromImage( original, tAtt );
        }

        /// <summary>
        /// Update preview or show "no image" text.
        /// </summary>
        private void UpdatePreview()
        {
            // Releases the stream of the previous preview before a new one is allocated, so only
            // one preview stream is alive at a time.
            if ( this.previewImageStream != null )
            {
                this.previewImageStream.Close();
            }

            try
            {
                // Clears any earlier error text, so a successful render shows only the picture.
                InvokeManager.SetVisible( this.SaveImageDialogPictureAreaLabel, false );

                this.previewImageStream = new MemoryStream();

                // A copy of srcBmp is encoded, not srcBmp itself.
                Bitmap target = ImagingHelpers.FastImageCopy( this.srcBmp );

                // Without encoder parameters the image is saved by ImageFormat alone. Otherwise
                // the panel's codec and parameters, such as the JPEG quality setting, control the
                // encoding.
                if ( codecParamsPanel.Parameters == null )
                {
                    target.Save( this.previewImageStream, this.actFormat );
                }
                else
                {
                    target.Save( this.previewImageStream, codecParamsPanel.Codec, codecParamsPanel.Parameters );
                }

                // Decoding the just-encoded bytes makes the preview show encoding artefacts rather
                // than the source pixels.
                this.SaveImageDialogPictureBox.BackgroundImage = Image.FromStream( this.previewImageStream );
            }
            catch ( Exception e )
            {
                this.SaveImageDialogPictureBox.BackgroundImage = null;
                InvokeManager.SetText( this.SaveImageDialogPictureAreaLabel, "DisplayError" + e.Message );
                InvokeManager.SetVisible( this.SaveImageDialogPictureAreaLabel, true );
            }
        }

        /// <summary>
        /// Builds up the config panel depending on the selected format.
        /// </summary>
        private void RefreshCodecPanel()
        {
            // remove the existing panel if we have one.
            int index = SaveImageDialogParametersPanel.Controls.IndexOf( this.codecParamsPanel );
            // On the first call the field is null and IndexOf returns -1. Later, only a JPEG panel
            // is found, since other panels are never added to the controls.
            if ( index > -1 )
            {
                SaveImageDialogParametersPanel.Controls.RemoveAt( index );
                this.codecParamsPanel.Dispose();
            }

            // create the panel for the chosen codec.
            bool hasPanel = false;
            // Formats are compared by Guid, because separate ImageFormat instances for the same
            // encoding are different objects.
            if ( this.actFormat.Guid == ImageFormat.Jpeg.Guid )
            {
                this.codecParamsPanel = new JPEGQualityParamsPanel();
                hasPanel = true;
            }
            else
            {
                // The provided codec has no options.
                this.codecParamsPanel = new ImageTypeParameters( ImagingHelpers.GetCodecFromFormat( actFormat ) );
            }

            // show that panel only if it is a jpeg encoder
            this.SaveImageDialogBtnPanel.Visible = hasPanel;

            // Only the JPEG panel is shown, and its SettingChanged re-renders the preview, so each
            // quality change is visible at once.
            if ( hasPanel )
            {
                this.codecParamsPanel.Dock = DockStyle.Fill;
                this.codecParamsPanel.SettingChanged += ( sender, e ) => this.UpdatePreview();
                SaveImageDialogParametersPanel.Controls.Add( this.codecParamsPanel );
            }
        }

        /// <summary>
        /// Returns the index of the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>The index of the format.</returns>
        public static int GetTypeIndex( ImageFormat format )
        {
            // Maps a format to its fixed position in the format list: PNG 1, BMP 2, TIFF 3, GIF 4,
            // and 0 for everything else, including JPEG.
            if ( format.Guid == ImageFormat.Tiff.Guid )
            {
                return 3;
            }
            else if ( format.Guid == ImageFormat.Bmp.Guid )
            {
                return 2;
            }
            else if ( format.Guid == ImageFormat.Png.Guid )
            {
                return 1;
            }
            else if ( format.Guid == ImageFormat.Gif.Guid )
            {
                return 4;
            }
            return 0;
        }

        #endregion Private Methods 

        #region Properties (8) 

        /// <summary>
        /// Gets the currently used format to save the image.
        /// </summary>
        public ImageFormat TargetFormat
        {
            get
            {
                return this.actFormat;
            }
        }

        /// <summary>
        /// Gets the Codec from the parameter panel.
        /// </summary>
        public ImageCodecInfo Codec
        {
            get
            {
                // Guards the window before RefreshCodecPanel has assigned a panel.
                if ( this.codecParamsPanel == null )
                {
                    return null;
                }

                return this.codecParamsPanel.Codec;
            }
        }

        /// <summary>
        /// Gets the encoder parameters from the parameter panel.
        /// </summary>
        public EncoderParameters Parameters
        {
            get
            {
                if ( this.codecParamsPanel == null )
                {
                    return null;
                }

                return this.codecParamsPanel.Parameters;
            }
        }

        /// <summary>
        /// Gets whether the used codec has parameters.
        /// JPEG is the only one provided with parameters in this application.
        /// </summary>
        public bool HasSettings
        {
            get
            {
                // False when there is no panel. Otherwise the panel decides whether it has
                // settings.
                if ( this.codecParamsPanel == null )
                {
                    return false;
                }

                return this.codecParamsPanel.HasSettings;
            }
        }

        /// <summary>
        /// Gets whether we need to save the chosen extension.
        /// </summary>
        public bool AutoExtension
        {
            get
            {
                // Mirrors the checkbox. The CheckedChanged handler copies Checked into this field
                // each time it changes.
                return this.suppress_chkNamedChanged;
            }
        }

        /// <summary>
        /// Gets where the user wants to save the generated(resized) image(s).
        /// </summary>
        [DefaultValue( "" )]
        public string SaveAs
        {
            get
            {
                return this.saveAsTarget;
            }

            set
            {
                // Keeps the field and the read-only text box in step. Because the box is
                // read-only, this setter is the only way the shown path changes.
                this.saveAsTarget = value;

                this.SaveImageDialogSaveAsText.Text = value;
            }
        }

        /// <summary>
        /// Gets whether to show the panel for the full file name.
        /// </summary>
        [DefaultValue( false )]
        public bool ShowSaveAs
        {
            get
            {
                return this.showSavePanel;
            }

            set
            {
                // The name panel is hidden by default in InitializeComponent, so callers must set
                // this to let the user pick a path.
                this.showSavePanel = value;
                this.SaveImageDialogNamePanel.Visible = value;
            }
        }

        #endregion Properties 

        #region Callbacks (11) 

        /// <summary>
        /// The event handler for OnSelectedIndexChanged.
        /// We have to change the format and update our preview.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">That event argument.</param>
        private void SaveFormatChanged( object sender, EventArgs e )
        {
            // Ignores the selection made by the constructor, which builds the codec panel itself.
            if ( this.isInitializing )
            {
                return;
            }

            // Maps the selected entry's title back to its ImageFormat through the
            // SupportedImageFormats lookup.
            this.actFormat = Extensions.SupportedImageFormats[( (ImageFormatObject) this.SaveImageDialogFormatList.SelectedItem ).Title];

            // With AutoExtension on, the path's extension is replaced by the first extension of
            // the new format. For example, "photo.bmp" becomes "photo" plus that extension.
            // Path.ChangeExtension returns an empty path unchanged, and any exception is
            // swallowed.
            if ( AutoExtension )
            {
                try
                {
                    this.SaveAs = Path.ChangeExtension( this.SaveAs, ( (ImageFormatObject) this.SaveImageDialogFormatList.SelectedItem ).Extensions[0] );
                }
                catch { }
            }

            // reset events for param panel
            if ( this.codecParamsPanel != null ) { this.codecParamsPanel.ResetEventCalls(); }

            // The panel must be rebuilt before the preview, because UpdatePreview reads the new
            // panel's codec and parameters.
            this.RefreshCodecPanel();
            this.UpdatePreview();
        } // SaveFormatChanged( object, EventArgs )

        /// <summary>
        /// The event handler for the image index num up/down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">That event argument.</param>
        private void SaveImageDialogImageIndexValueChanged( object sender, EventArgs e )
        {
            // Disposes the previous scaled-down copy, which this dialog owns, before scaling the
            // newly chosen original.
            if ( this.srcBmp != null )
            {
                this.srcBmp.Dispose();
            }

            // Converts the one-based selector value to an array index. For example, Value 2 shows
            // srcBmps[1].
            this.srcBmp = this.ResizeBitmap( this.srcBmps[(int) ( this.SaveImageDialogImageIndex.Value - 1 )] );

            this.UpdatePreview();
        } // SaveImageDialogImageIndexValueChanged( object, EventArgs )

        /// <summary>
        /// The event handler for the save button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">That event argument.</param>
        private void CancelButtonClick( object sender, EventArgs e )
        {
            // InitializeComponent attaches this handler to the Save button's Click. The Return key
            // also reaches DoSaveAction through the form's KeyPress handler.
            DoSaveAction();
        } // CancelButtonClick( object, EventArgs )

        private void DoSaveAction()
        {
            bool resultShouldBeOK = true;

            // Asks before replacing an existing file. An empty or missing path skips the question.
            if ( File.Exists( SaveAs ) )
            {
                DialogResultType replace = MsgBox.Show( "QuestionReplaceExistingFile",
                                 "QuestionReplaceExistingFileTitle",
                                 System.Windows.Forms.MessageBoxButtons.OKCancel,
                                 System.Windows.Forms.MessageBoxIcon.Question, this );

                // Any answer other than OK leaves the dialog open with its current settings.
                if ( replace != DialogResultType.OK )
                {
                    resultShouldBeOK = false;
                }
            }

            // update shared codec parameters
            if ( resultShouldBeOK && this.codecParamsPanel != null )
            {
                // The settings are stored before the dialog closes with OK. This happens only when
                // a parameter panel exists.
                this.codecParamsPanel.SaveCurrentParameters();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// The event handler for the save as button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">That event argument.</param>
        private void SaveAsDialogClick( object sender, EventArgs e )
        {
            SaveFileDialog dialog = new SaveFileDialog();

            // The dialog's own overwrite prompt is turned off because DoSaveAction asks that
            // question when saving.
            dialog.OverwritePrompt = false;
            dialog.CheckPathExists = true;

            ImageFormatObject format = this.SaveImageDialogFormatList.SelectedItem as ImageFormatObject;
            // The current format's extensions are formatted with a "*." prefix and ";" separators
            // so they can serve as a file dialog pattern.
            string extensionsCommaSeparated = Extensions.GetFormatExtensions( format.Title, String.Empty, String.Empty, "*.", ";" );

            // The filter has the form "label (patterns)|patterns", so the displayed text and the
            // applied pattern list are the same.
            string filterString = String.Format( "{0} ({1})|{1}",
                this.SaveImageDialogFormatList.Text,
                extensionsCommaSeparated );

            dialog.Filter = filterString;
            dialog.FileName = this.SaveImageDialogSaveAsText.Text;
            // The file dialog appends an extension only when the checkbox is checked, in line with
            // AutoExtension.
            dialog.AddExtension = this.SaveImageDialogCheckBox.Checked;


            if ( dialog.ShowDialog() == DialogResult.OK )
            {
                // A cancelled file dialog leaves SaveAs unchanged.
                SaveAs = dialog.FileName;
            }

            // The SaveFileDialog is created on every click, so it is disposed here after use.
            dialog.Dispose();
        } // SaveAsDialogClick( object, EventArgs )

        #endregion Callbacks 
    } // SaveImageDialog

} // Dranefen.Global
