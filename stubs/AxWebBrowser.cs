// Stand-in for Internet Explorer's ActiveX WebBrowser control (AxSHDocVw.AxWebBrowser) and its
// document (mshtml.IHTMLDocument2). Both need COM and Internet Explorer, which Mono lacks. It holds
// only the members that FeedExpressMainForm uses, and shows the HTML written into its document as
// text in a read-only pane.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_DocumentCompleteEvent
	{}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);

	public class AxWebBrowser : Control, ISupportInitialize
	{
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;

		private TextBox mPane = new TextBox();
		private mshtml.HTMLDocument mDocument;
		private ContainerControl mContainingControl;
		private AxHost.State mOcxState;

		public AxWebBrowser()
		{
			mPane.Multiline = true;
			mPane.ReadOnly = true;
			mPane.ScrollBars = ScrollBars.Vertical;
			mPane.Dock = DockStyle.Fill;
			Controls.Add(mPane);
			mDocument = new mshtml.HTMLDocument(mPane);
		}

		public ContainerControl ContainingControl
		{
			get { return mContainingControl; }
			set { mContainingControl = value; }
		}

		public AxHost.State OcxState
		{
			get { return mOcxState; }
			set { mOcxState = value; }
		}

		public object Document
		{
			get { return mDocument; }
		}

		public void BeginInit()
		{}

		public void EndInit()
		{}

		/// <summary>
		/// Opens an empty document; the form only navigates to about:blank. As the real control,
		/// it returns at once and DocumentComplete follows from the message loop.
		/// </summary>
		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			mPane.Text = "";
			if(IsHandleCreated)
				BeginInvoke(new MethodInvoker(completeNavigation));
		}

		/// <summary>
		/// A COM event source doesn't hand a handler's exception back, so none leaves here.
		/// </summary>
		private void completeNavigation()
		{
			try
			{
				if(DocumentComplete != null)
					DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent());
				if(StatusTextChange != null)
					StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent("Done"));
			}
			catch(Exception)
			{}
		}
	}
}

namespace mshtml
{
	public interface IHTMLDocument2
	{
		void write(params object[] psarray);
	}

	public class HTMLDocument : IHTMLDocument2
	{
		private System.Windows.Forms.TextBox mPane;

		public HTMLDocument(System.Windows.Forms.TextBox pane)
		{
			mPane = pane;
		}

		public void write(params object[] psarray)
		{
			mPane.Text += string.Concat(psarray);
		}
	}
}
