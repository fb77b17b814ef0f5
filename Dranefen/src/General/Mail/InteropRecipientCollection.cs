namespace Dranefen.General.Mail
	{
	#region NameSpaces

	using System;
	using System.Runtime.InteropServices;

	#endregion

	/// <summary>
	/// The recipients of a <see cref="RecipientCollection"/> as one block of unmanaged memory, the array of
	/// MapiRecipDesc that mapi32.dll takes. Dispose frees it.
	/// </summary>
	internal sealed class InteropRecipientCollection : IDisposable
		{
		IntPtr handle;

		int count;

		public InteropRecipientCollection(RecipientCollection recipients)
			{
			this.count = recipients.Count;
			int size = Marshal.SizeOf(typeof(MapiInterop.MapiRecipient));
			this.handle = Marshal.AllocHGlobal(this.count * size);
			for (int i = 0; i < this.count; i++)
				Marshal.StructureToPtr(recipients[i].GetInteropRecipient(), new IntPtr(this.handle.ToInt64() + i * size), false);
			}

		public IntPtr Handle
			{
			get { return this.handle; }
			}

		public void Dispose()
			{
			if (this.handle == IntPtr.Zero)
				return;
			int size = Marshal.SizeOf(typeof(MapiInterop.MapiRecipient));
			for (int i = 0; i < this.count; i++)
				Marshal.DestroyStructure(new IntPtr(this.handle.ToInt64() + i * size), typeof(MapiInterop.MapiRecipient));
			Marshal.FreeHGlobal(this.handle);
			this.handle = IntPtr.Zero;
			}
		}
	}
