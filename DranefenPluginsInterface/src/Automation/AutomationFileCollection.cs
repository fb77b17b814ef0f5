/*
 * Keeps an ordered list of read-only filename builders that can be counted, indexed and
 * enumerated. The string-array constructor wraps each path in a new FilenameBuilder. The list
 * constructor stores the caller's list itself, so later changes made through either side are seen
 * by both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using Dranefen.General;

namespace Dranefen.PluginsInterface.Automation
{
	public sealed class AutomationFileCollection:IEnumerable<IReadonlyFilenameBuilder>
	{
		#region Fields

		private List<IReadonlyFilenameBuilder> filenames;
		
		#endregion
		
		#region Constructors

		public AutomationFileCollection(string[] filenames)
		{
			this.filenames = new List<IReadonlyFilenameBuilder>();
			// A null array throws here, because foreach cannot run over null.
			foreach(string filename in filenames)this.filenames.Add(new FilenameBuilder(filename));
		}

		public AutomationFileCollection(List<IReadonlyFilenameBuilder> filenames)
		{
			this.filenames = filenames;
		}
		
		public AutomationFileCollection()
		{
			this.filenames = new List<IReadonlyFilenameBuilder>();
		}
		
		#endregion
		
		#region Methods
		
		public void Add(IReadonlyFilenameBuilder filename)
		{
			this.filenames.Add(filename);
		}
		
		public void Remove(IReadonlyFilenameBuilder filename)
		{
			// Only the first matching entry is removed; removing an entry that is not present
			// changes nothing.
			bool rtn = this.filenames.Remove(filename);
		}
		
		#endregion
		
		#region Properties

		public int Count{get{return this.filenames.Count;}}

		public IReadonlyFilenameBuilder this[int index]
		{
			get{return this.filenames[index];}
		}

		#endregion

		#region IEnumerable<IReadonlyFilenameBuilder> Members

		/// <summary>
		/// Hands out the underlying list's enumerator, so calling Add or Remove during a foreach
		/// makes its next step throw.
		/// </summary>
		public IEnumerator<IReadonlyFilenameBuilder> GetEnumerator()
		{
			return this.filenames.GetEnumerator();
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
