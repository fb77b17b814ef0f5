/*
 * Dialog for choosing pages, built from a page-type collection and a pages container that it keeps
 * as fields. The constructor fixes the layers configurator mode to SingleRequest, selects the
 * first filter entry, fills the page lists and then sets the button states, in that order.
 * PageListItem pairs a page with its index, and its ToString supplies the text shown for that
 * page.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class PageSelectionDialog : Dranefen.GUI.SkinnedForm
{
   private Dranefen.PluginsInterface.AutoDesigner.PageTypesCollection photoAlbumPageTypesCollection;
   private Dranefen.PluginsInterface.AutoDesigner.PageType pageType;
   private Dranefen.PluginsInterface.AutoDesigner.PagesContainer pagesContainer;
   private LayersConfiguratorMode layersConfiguratorMode;
   private System.ComponentModel.IContainer components;
   private Dranefen.GUI.GroupBox pagesGroupBox;
   private Dranefen.GUI.Button okButton;
   private Dranefen.GUI.Button cancelButton;
   private System.Windows.Forms.Label countLabel;
   private System.Windows.Forms.NumericUpDown countNumericUpDown;
   private System.Windows.Forms.Label filterLabel;
   private System.Windows.Forms.ComboBox filterComboBox;
   private System.Windows.Forms.Label descriptionLabel;
   private Dranefen.GUI.TabbedPanelsHost selectionTabsHost;
   private Dranefen.GUI.HostedPanel byTypeHostedPanel;
   private System.Windows.Forms.Label pageTypeLabel;
   private System.Windows.Forms.ComboBox pageTypeComboBox;
   private Dranefen.GUI.HostedPanel existingPageHostedPanel;
   private System.Windows.Forms.ComboBox existingPageComboBox;
   private System.Windows.Forms.Label existingPageLabel;
   private System.Windows.Forms.Label hintLabel;

   public PageSelectionDialog(Dranefen.PluginsInterface.AutoDesigner.PageTypesCollection photoAlbumPageTypesCollection, Dranefen.PluginsInterface.AutoDesigner.PagesContainer pagesContainer)
   {
      this.InitializeComponent();
      this.photoAlbumPageTypesCollection = photoAlbumPageTypesCollection;

      this.pagesContainer = pagesContainer;
      // The mode is fixed at construction and not taken from a parameter.
      layersConfiguratorMode = LayersConfiguratorMode.SingleRequest;

      // Needs at least one filter item, or setting index 0 throws ArgumentOutOfRangeException. It
      // is set before the pages are filled and before the button states are computed.
      filterComboBox.SelectedIndex = 0;         
      PopulatePages();
      SetButtonsState();         
   }

   protected override void Dispose(bool disposing)
   {
      if (disposing && components != null)
      {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   /// <summary>
   /// Wraps a page with its index, and ToString gives the text a list shows for it.
   /// </summary>
   public sealed class PageListItem
   {
      public Dranefen.PluginsInterface.AutoDesigner.Page CurrentPage;
      /// <summary>
      /// Stored exactly as passed, with no check against the container.
      /// </summary>
      public int PageIndex;

      public PageListItem(Dranefen.PluginsInterface.AutoDesigner.Page currentPage, int pageIndex)
      {
         this.CurrentPage = currentPage;
         this.PageIndex = pageIndex;
      }

      public override string ToString()
      {
         // Puts the index first and the page title inside the brackets. For example, index 3 with
         // title "Summer" gives "3 (Summer photos)".
         return string.Format("{0} ({1} photos)", PageIndex, CurrentPage.Title);
      }
   }
}
