/*
 * Base for WinForms panels that hold a reference to an application host. Edit, upload, file and
 * host-change events are exposed through explicit backing delegates, and each raise method invokes
 * its delegate only when there is a subscriber. Empty virtual hooks for key previews, host file
 * reports, state load and save, reset, abort and disposal let subclasses take part without
 * overriding framework members. BitmapEventArgs carries a bitmap and its source path for edit and
 * upload requests.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Dranefen.General
{
    public class BaseApplicationPanel : UserControl
    {
        private IApplicationHost _host;
        private EventHandler<BitmapEventArgs> _editRequest;
        private EventHandler<BitmapEventArgs> _uploadRequest;
        private EventHandler<FileEventArgs> _filenamesChanged;
        private EventHandler _hostChanged;

        /// <summary>
        /// Storing the host here does not raise HostChanged; only the Host setter does.
        /// </summary>
        public BaseApplicationPanel(IApplicationHost host)
        {
            _host = host;
        }

        public event EventHandler<BitmapEventArgs> EditRequest
        {
            add { _editRequest += value; }
            remove { _editRequest -= value; }
        }

        public event EventHandler<BitmapEventArgs> UploadRequest
        {
            add { _uploadRequest += value; }
            remove { _uploadRequest -= value; }
        }

        public event EventHandler<FileEventArgs> FileEventOccured
        {
            add { _filenamesChanged += value; }
            remove { _filenamesChanged -= value; }
        }

        public event EventHandler HostChanged
        {
            add { _hostChanged += value; }
            remove { _hostChanged -= value; }
        }

        [System.ComponentModel.DefaultValue(null)]
        public virtual IApplicationHost Host
        {
            get { return _host; }
            set
            {
                // HostChanged is raised on every assignment, even when the same host or null is
                // set again.
                _host = value;
                this.OnHostChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This raise method is public, unlike the others, so code outside the panel can raise
        /// EditRequest with any sender.
        /// </summary>
        public void OnEditRequest(object sender, BitmapEventArgs e)
        {
            if (_editRequest != null) _editRequest(sender, e);
        }

        protected void OnUploadRequest(object sender, BitmapEventArgs e)
        {
            if (_uploadRequest != null) _uploadRequest(sender, e);
        }

        protected void OnFileEventOccured(object sender, FileEventArgs e)
        {
            if (_filenamesChanged != null) _filenamesChanged(sender, e);
        }

        protected void OnHostChanged(object sender, EventArgs e)
        {
            if (_hostChanged != null) _hostChanged(sender, e);
        }

        public virtual void OnKeyDownPreview(KeyEventArgs e)
        {
        }

        public virtual void OnKeyUpPreview(KeyEventArgs e)
        {
        }

        public virtual void OnHostReportsFileEvent(BaseApplicationPanel senderPanel, FileEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The subclass hook runs before base.Dispose, so overrides still run while the control
            // and its children have not yet been disposed.
            this.OnDispose(disposing);
            base.Dispose(disposing);
        }

        public virtual void OnDispose(bool disposing)
        {
        }

        public virtual void ResetPanel()
        {
        }

        public virtual void LoadPanelState()
        {
        }

        public virtual void SavePanelState()
        {
        }

        public virtual void AbortAllOperations()
        {
        }
    }

    public class BitmapEventArgs : EventArgs
    {
        private string _sourcePath;
        private Bitmap _image;

        public BitmapEventArgs(Bitmap image, string sourcePath)
        {
            _image = image;
            _sourcePath = sourcePath;
        }

        /// <summary>
        /// Leaves Image null, so handlers must allow for events that carry only a path.
        /// </summary>
        public BitmapEventArgs(string sourcePath)
        {
            _sourcePath = sourcePath;
        }

        public Bitmap Image
        {
            get { return _image; }
        }

        public string SourcePath
        {
            get { return _sourcePath; }
        }
    }
}
