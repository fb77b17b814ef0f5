/*
 * Shows one album page as a row in a list view: the page's 1-based position, its title, and, for a
 * copy page, the position of the page it copies. The row listens to the page's title changes, and
 * a copy page's row also listens to its source page. Text and colour depend on whether the page is
 * a copy.
 */
using System;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;

internal sealed class PageListItem : ListViewItem
{
	private PagesContainer _pagesContainer;
	private Page _page;

	public PageListItem(PagesContainer pagesContainer, Page page)
	{
		_pagesContainer = pagesContainer;
		ApplyPage(page);

	}

	public Page GetPage()
	{
		return _page;
	}

	public void SetPage(Page value)
	{
		ApplyPage(value);
	}

	private void ApplyPage(Page value)
	{
		// The title and copy columns are added after the page-number text, so Refresh and
		// OnPageContentChanged address them as sub-items 1 and 2.
		SubItems.Clear();
		// Handlers on the previous page and its source are removed first, so a reused row stops
		// reacting to pages it no longer shows.
		if (_page != null)
		{
			_page.TitleChanged -= new EventHandler(this.OnPageContentChanged);
			if (_page is CopyPage)
			{
				(_page as CopyPage).CopyOf.TitleChanged -= new EventHandler(this.OnPageContentChanged);
			}
		}
		_page = value;
		_page.TitleChanged += new EventHandler(this.OnPageContentChanged);
		if (_page is CopyPage)
		{
			(_page as CopyPage).CopyOf.TitleChanged += new EventHandler(this.OnPageContentChanged);
		}
		RefreshPageNumber();
		RefreshToolTipText();
		SubItems.Add(GetPageTitle());
		SubItems.Add(GetPageCopied());
		RefreshColor();
	}

	private void RefreshColor()
	{
		if (_page is CopyPage)
		{
			this.BackColor = System.Drawing.Color.White;
			this.ForeColor = System.Drawing.Color.Gray;
		}
		else
		{
			this.BackColor = System.Drawing.Color.White;
			this.ForeColor = System.Drawing.Color.Black;
		}
	}

	/// <summary>
	/// Positions can change without any page event, so this recomputes every position-based value;
	/// it does not recolour the row or change subscriptions.
	/// </summary>
	public void Refresh()
	{
		RefreshPageNumber();
		RefreshToolTipText();
		SubItems[1].Text = GetPageTitle();
		SubItems[2].Text = GetPageCopied();
	}

	private void RefreshPageNumber()
	{
		// Positions are 0-based in the container, so index 0 is shown as "1".
		this.Text = (_pagesContainer.IndexOf(_page) + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	private void RefreshToolTipText()
	{
		if (_page is CopyPage)
		{
			Page pageToCopy = (_page as CopyPage).CopyOf;
			this.ToolTipText = string.Format("InfoAlbumPageCopy", _pagesContainer.IndexOf(pageToCopy) + 1, pageToCopy.Title);
		}
		else
		{
			this.ToolTipText = "InfoAlbumPageOriginal";
		}
	}

	private string GetPageTitle()
	{
		return _page.Title;
	}

	private string GetPageCopied()
	{
		if (_page is CopyPage)
		{
			return "ListViewColumnCopyOfPage" + ((_pagesContainer.IndexOf((_page as CopyPage).CopyOf) + 1)).ToString();
		}

		return string.Empty;
	}

	private void OnPageContentChanged(
		object sender,
		EventArgs e)
	{
		SubItems[1].Text = GetPageTitle();
		RefreshToolTipText();
	}
}
