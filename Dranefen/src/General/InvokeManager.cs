using System.Windows.Forms;

namespace Dranefen.General
{
  /// <summary>
  /// Manages invoking control methods on multi-threaded enviroments for Cross-thread operations
  /// </summary>
  public static class InvokeManager
  {
    //function handlers for Controls
    private delegate void FuncSetEnabled(Control control, bool enabled);
    private delegate void FuncSetVisible(Control control, bool visible);
    private delegate void FuncSetText(Control control, string text);

    //function handlers for ToolStripItems
    private delegate void FuncSetEnabledToolstrip(ToolStripItem toolstrip, bool enabled);
    private delegate void FuncSetVisibleToolstrip(ToolStripItem toolstrip, bool visible);
    private delegate void FuncSetTextToolstrip(ToolStripItem toolstrip, string text);

    //function handlers for Cross-thread operations
    private delegate int FuncGetComboBoxSelectedIndex(ComboBox comboBox);
    private delegate void FuncCloseForm(Form form);
    private delegate void FuncShowForm(Form form);
    private delegate void FuncShowDialogForm(Form form, IWin32Window owner);

    //generics class to be used without specifying methods, just functions
    public class Generic
    {
      //void invoking of parameterized methods, params object[] args are the arguments of the method
      public static void InvokeMethod(Control control, ParameterizedInvokeHandler method)
      {
        // Passes an empty array rather than null, so the handler always receives a non-null args
        // array here.
        Generic.InvokeMethod(control, method, false, new object[0]);
      }
      public static void InvokeMethod(Control control, ParameterizedInvokeHandler method, params object[] args)
      {
        Generic.InvokeMethod(control, method, false, args);
      }
      public static void BeginInvokeMethod(Control control, ParameterizedInvokeHandler method)
      {
        Generic.InvokeMethod(control, method, true, new object[0]);
      }
      public static void BeginInvokeMethod(Control control, ParameterizedInvokeHandler method, params object[] args)
      {
        Generic.InvokeMethod(control, method, true, args);
      }
      //function invoking of parameterized methods, params object[] args are the arguments of the method
      public static T InvokeMethod<T>(Control control, ParameterizedInvokeHandler<T> method)
      {
        // Passes null rather than an empty array, so the handler receives null as its args, whether
        // the call is marshalled or direct.
        return Generic.InvokeMethod<T>(control, method, false, null);
      }
      public static T InvokeMethod<T>(Control control, ParameterizedInvokeHandler<T> method, params object[] args)
      {
        return Generic.InvokeMethod<T>(control, method, false, args);
      }
      public static T BeginInvokeMethod<T>(Control control, ParameterizedInvokeHandler<T> method)
      {
        // With async true the marshalled path queues the handler and returns default(T), but on
        // the UI thread the handler runs at once and its own result is returned.
        return Generic.InvokeMethod<T>(control, method, true, null);
      }
      public static T BeginInvokeMethod<T>(Control control, ParameterizedInvokeHandler<T> method, params object[] args)
      {
        return Generic.InvokeMethod<T>(control, method, true, args);
      }



      //void invoking of parameterless methods
      public static void InvokeMethod(Control control, InvokeHandler method)
      {
        InvokeLambda(control, method, false);
      }
      //function invoking of parameterless methods
      public static T InvokeMethod<T>(Control control, InvokeHandler<T> method)
      {
        return InvokeLambda<T>(control, method, false);
      }

      public static void BeginInvokeMethod(Control control, InvokeHandler method)
      {
        InvokeLambda(control, method, true);
      }
      public static T BeginInvokeMethod<T>(Control control, InvokeHandler<T> method)
      {
        return InvokeLambda<T>(control, method, true);
      }

      #region Lambdas 

      //invoke a void parameterized method
      private static void InvokeMethod(Control control, ParameterizedInvokeHandler method, bool async, object[] args)
      {
        // A null, disposing or disposed control is skipped silently, so a call during shutdown does
        // nothing instead of throwing.
        if (control == null || control.Disposing || control.IsDisposed)
          return;

        // Invoke blocks until the UI thread runs the handler; BeginInvoke queues it and returns at
        // once, so the caller must not rely on its effects having happened yet.
        if (control.InvokeRequired)
        {
          //if there s no args the handler gets null as its args
          if (args == null)
            if (async)
              control.BeginInvoke(method, new object[] { args });
            else
              control.Invoke(method, new object[] { args });

          //send method parameters  
          else
            if (async)
              control.BeginInvoke(method, new object[] { args });
            else
              control.Invoke(method, new object[] { args });

          //finish this method
          return;
        }
        // Runs directly on the calling thread when no marshalling is needed, so the args array is
        // passed as the single parameter, matching the marshalled path.
        method(args);
      }

      //invoke a function parameterized method
      private static T InvokeMethod<T>(Control control, ParameterizedInvokeHandler<T> method, bool async, object[] args)
      {
        // For a null, disposing or disposed control the caller gets default(T), for example 0 for
        // int or null for a reference type, not a real result.
        if (control == null || control.Disposing || control.IsDisposed)
          return default(T);

        if (control.InvokeRequired)
        {
          //if there s no args the handler gets null as its args
          if (args == null)
            if (async)
            {
              object result = control.BeginInvoke(method, new object[] { args });
              return result is T ? (T)result : default(T);
            }
            else
              return (T)control.Invoke(method, new object[] { args });

          //send method parameters  
          else
            if (async)
            {
              object result = control.BeginInvoke(method, new object[]{ args });
              return result is T ? (T)result : default(T);
            }
            else
              return (T)control.Invoke(method, new object[] { args });
        }
        return method(args); 
      }

      //invokes a void lambda method
      private static void InvokeLambda(Control control, InvokeHandler method, bool async)
      {
        if (control == null || control.Disposing || control.IsDisposed)
          return;

        if (control.InvokeRequired)
        {
          if (async)
            control.BeginInvoke(method);

          else
            control.Invoke(method);

          // Returning here keeps the handler from also running on the worker thread after being
          // queued or invoked on the UI thread.
          return;
        }

        method();
      }

      //invokes a function lambda
      private static T InvokeLambda<T>(Control control, InvokeHandler<T> method, bool async)
      {
        if (control == null || control.Disposing || control.IsDisposed)
          return default(T);

        if (control.InvokeRequired)
        {
          if (async)
          {
            object result = control.BeginInvoke(method);
            return result is T ? (T)result : default(T);
          }

          else
            return (T)control.Invoke(method);
        }
        return method();
      }

      #endregion
    }


    public static void SetEnabled(Control control, bool enabled)
    {
      SetEnabled(control, enabled, false);
    }
    public static void SetEnabled(Control control, bool enabled, bool async)
    {
      // When marshalling is needed, this method reposts itself with the same arguments, and on the
      // UI thread InvokeRequired is false, so the property is then set directly.
      if (control.InvokeRequired)
        //handle asynchronous calls
        if (async)
          control.BeginInvoke(new FuncSetEnabled(SetEnabled), new object[] { control, enabled });
        else
          control.Invoke(new FuncSetEnabled(SetEnabled), new object[] { control, enabled });
      else
        control.Enabled = enabled;
    }



    //with toolstrips
    public static void SetEnabled(ToolStripItem toolstrip, bool enabled)
    {
      SetEnabled(toolstrip, enabled, false);
    }
    public static void SetEnabled(ToolStripItem toolstrip, bool enabled, bool async)
    {
      // A ToolStripItem has no Invoke of its own, so its Owner strip does the marshalling; Owner
      // must be non-null or this line throws.
      if (toolstrip.Owner.InvokeRequired)
        //handle asynchronous calls
        if (async)
          toolstrip.Owner.BeginInvoke(new FuncSetEnabledToolstrip(SetEnabled), new object[] { toolstrip, enabled });
        else
          toolstrip.Owner.Invoke(new FuncSetEnabledToolstrip(SetEnabled), new object[] { toolstrip, enabled });
      else
        toolstrip.Enabled = enabled;
    }

    public static void SetVisible(Control control, bool visible)
    {
      SetVisible(control, visible, false);
    }
    public static void SetVisible(Control control, bool visible, bool async)
    {
      if (control.InvokeRequired)
        //handle asynchronous calls
        if (async)
          control.BeginInvoke(new FuncSetVisible(SetVisible), new object[] { control, visible });
        else
          control.Invoke(new FuncSetVisible(SetVisible), new object[] { control, visible });
      else
        control.Visible = visible;
    }
    //with toolstrips
    public static void SetVisible(ToolStripItem toolstrip, bool visible)
    {
      SetVisible(toolstrip, visible, false);
    }
    public static void SetVisible(ToolStripItem toolstrip, bool visible, bool async)
    {
      if (toolstrip.Owner.InvokeRequired)
        //handle asynchronous calls
        if (async)
          toolstrip.Owner.BeginInvoke(new FuncSetVisibleToolstrip(SetVisible), new object[] { toolstrip, visible });
        else
          toolstrip.Owner.Invoke(new FuncSetVisibleToolstrip(SetVisible), new object[] { toolstrip, visible });
      else
        toolstrip.Visible = visible;
    }

    public static void SetText(Control control, string text)
    {
      SetText(control, text, false);
    }
    public static void SetText(Control control, string text, bool async)
    {
      if (control.InvokeRequired)
        //handle asynchronous calls
        if (async)
          control.BeginInvoke(new FuncSetText(SetText), new object[] { control, text });
        else
          control.Invoke(new FuncSetText(SetText), new object[] { control, text });
      else
        control.Text = text;
    }
    public static void SetText(ToolStripItem toolstrip, string text)
    {
      SetText(toolstrip, text, false);
    }
    public static void SetText(ToolStripItem toolstrip, string text, bool async)
    {
      if (toolstrip.Owner.InvokeRequired)
        //handle asynchronous calls
        if (async)
          toolstrip.Owner.BeginInvoke(new FuncSetTextToolstrip(SetText), new object[] { toolstrip, text });
        else
          toolstrip.Owner.Invoke(new FuncSetTextToolstrip(SetText), new object[] { toolstrip, text });
      else
        toolstrip.Text = text;
    }




    public static int GetComboBoxSelectedIndex(ComboBox comboBox)
    {
      // Always synchronous, because the caller needs the index value back; -1 means nothing is
      // selected.
      if (comboBox.InvokeRequired)
        return (int)comboBox.Invoke(new FuncGetComboBoxSelectedIndex(GetComboBoxSelectedIndex), new object[] { comboBox });
      else
        return comboBox.SelectedIndex;
    }


    public static void CloseForm(Form form)
    {
      CloseForm(form, false);
    }

    /// <summary>
    /// Closes the specified form
    /// </summary>
    /// <param name="form">The form to be closed</param>
    /// <param name="async">Specifies if the execution must be asynchronous</param>
    public static void CloseForm(Form form, bool async)
    {
      // Unlike the Generic helpers, these methods have no null or disposed check, so a null form
      // throws here.
      if (form.InvokeRequired)
        //handle asynchronous calls
        if (async)
          form.BeginInvoke(new FuncCloseForm(CloseForm), new object[] { form });
        else
          form.Invoke(new FuncCloseForm(CloseForm), new object[] { form });
      else
        form.Close();
    }


    public static void ShowForm(Form form)
    {
      ShowForm(form, false);
    }
    public static void ShowForm(Form form, bool async)
    {
      if (form.InvokeRequired)
        //handle asynchronous calls
        if (async)
          form.BeginInvoke(new FuncShowForm(ShowForm), new object[] { form });
        else
          form.Invoke(new FuncShowForm(ShowForm), new object[] { form });
      else
        form.Show();
    }

    public static void ShowDialogForm(Form form)
    {
      ShowDialogForm(form, false);
    }
    public static void ShowDialogForm(Form form, IWin32Window owner)
    {
      ShowDialogForm(form, owner, false);
    }
    public static void ShowDialogForm(Form form, bool async)
    {
      // A synchronous Invoke blocks the worker until the modal dialog is closed, since ShowDialog
      // runs its own message loop on the UI thread.
      if (form.InvokeRequired)
        //handle asynchronous calls
        if (async)
          form.BeginInvoke(new FuncShowForm(ShowDialogForm), new object[] { form });
        else
          form.Invoke(new FuncShowForm(ShowDialogForm), new object[] { form });
      else
        form.ShowDialog();
    }
    /// <summary>
    /// The owner window is passed along unchanged to the UI-thread call and becomes the dialog's
    /// owner.
    /// </summary>
    public static void ShowDialogForm(Form form, IWin32Window owner, bool async)
    {
      if (form.InvokeRequired)
        //handle asynchronous calls
        if (async)
          form.BeginInvoke(new FuncShowDialogForm(ShowDialogForm), new object[] { form, owner });
        else
          form.Invoke(new FuncShowDialogForm(ShowDialogForm), new object[] { form, owner });
      else
        form.ShowDialog(owner);
    }

    public static void HideForm(Form form)
    {
      HideForm(form, false);
    }
    public static void HideForm(Form form, bool async)
    {
      if (form.InvokeRequired)
        //handle asynchronous calls
        if (async)
          form.BeginInvoke(new FuncShowForm(HideForm), new object[] { form });
        else
          form.Invoke(new FuncShowForm(HideForm), new object[] { form });
      else
        form.Hide();
    }


  }
}
