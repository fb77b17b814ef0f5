using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    /// <summary>
    ///     A splash is a visualization of (parial) resultes till final results are processed - e.g. an intro.
    /// </summary>
    public class Splash : IDisposable
    {
        private          Form            m_Form;
        private          Thread          m_Thread;
        private          LayeredForm     m_SplashForm;
        private          Bitmap          m_SplashImage;
        private          int             m_Opacity;
        private          int             m_OpacitySteps = 10;
        private          bool            m_FadeIn       = true;
        private volatile bool            m_Close;
        private volatile bool            m_IsClosed;
        private readonly object          m_Sync         = new object();

        /// <summary>
        ///    Constructor
        /// </summary>
        /// <param name="ownerForm">The parent form</param>
        public Splash(Form ownerForm)
        {
            m_Form = ownerForm;
            // Closing is tied to the owner's first Shown event, so the splash disappears once the
            // main window is visible.
            if (m_Form != null) m_Form.Shown += (e, q) => Close();
        }

        /// <summary>
        ///    Indicates how many steps will be taken within opacity change.
        /// </summary>
        public int OpacitySteps { get { return m_OpacitySteps; } set { m_OpacitySteps = value; } }

        /// <summary>
        ///     Indicates whether the splash should fade in
        /// </summary>
        public bool Fade { get { return m_FadeIn; } set { m_FadeIn = value; } }
        
        /// <summary>
        ///     The splash image
        /// </summary>
        public Bitmap SplashImage { get { return m_SplashImage; } set { m_SplashImage = value; } }

        /// <summary>
        ///    Indicates whether the splash is closed
        /// </summary>
        public bool IsClosed { get { return m_IsClosed; } }

        private void SetClosed(bool m) { m_IsClosed = m; }

        /// <summary>
        /// Displays the splash
        /// </summary>
        public void Show()
        {
            // An image is required because the splash form takes its size from it.
            if (SplashImage == null) throw new Exception("No image for splash!");

            if (m_Thread == null)
            {
                // The splash runs on its own thread so it keeps fading and painting while the
                // caller's thread is busy loading; a second Show call does nothing once the thread
                // exists.
                m_Thread = new System.Threading.Thread(delegate()
                    {
                        if (Fade) m_Opacity = 0;
                        lock (m_Sync)
                        {
                            m_SplashForm = new LayeredForm();
                            m_SplashForm.Size               = m_SplashImage.Size;
                            m_SplashForm.TopLevel           = true;
                            m_SplashForm.ShowInTaskbar      = false;
                            m_SplashForm.StartPosition      = FormStartPosition.CenterScreen;
                            m_SplashForm.Show();
                        }
                        if (Fade)
                        {
                            lock (m_Sync)
                            {
                                // The fade loop holds m_Sync, so Dispose blocks until the fade
                                // ends or Close is requested. With the default 10 steps the
                                // opacity goes 0, 10, ... 250 over roughly 26 frames of 10 ms
                                // before the final 255.
                                while ((m_Opacity < 255) && (!m_Close))
                                {
                                    m_SplashForm.SetBitmap(m_SplashImage, m_Opacity);
                                    m_Opacity = m_Opacity + m_OpacitySteps;
                                    System.Threading.Thread.Sleep(10);
                                }
                                // The last step may stop below 255 (250 with a step of 10), so
                                // full opacity is set explicitly unless closing was already
                                // requested.
                                if (!m_Close) m_SplashForm.SetBitmap(m_SplashImage, 255);
                            }
                        }
                        else m_SplashForm.SetBitmap(m_SplashImage, 255);
                        // The window stays up until Close sets m_Close; the form is disposed on
                        // this thread because this thread created it.
                        while (!m_Close)
                            System.Threading.Thread.Sleep(10);
                        m_SplashForm.Dispose();
                        m_SplashForm = null;
                        // Setting the flag last means a waiting Close returns only after the
                        // splash form is disposed.
                        SetClosed(true);
                    });
                // Highest priority keeps the fade steps smooth while the startup thread is busy.
                m_Thread.Priority = ThreadPriority.Highest;
                m_Thread.Start();
            }
        }
        
        /// <summary>
        ///    Starts closing of the splash
        /// </summary>
        public void Close()
        {
            m_Close = true;
            // Close blocks the caller until the splash thread reports closed; if Show never
            // started the thread, there is nothing to wait for.
            if (m_Thread != null) Wait();
        }

        /// <summary>
        ///   Disposes the splash. Call Close preliminary
        /// </summary>
        public void Dispose()
        {
            lock (m_Sync)
            {
                Dranefen.General.Memory.DisposeObject(m_SplashForm);
                m_SplashForm = null;
            }
        }

        private void Wait()
        {
            while (!IsClosed) System.Threading.Thread.Sleep(20);
        }
    }
}
