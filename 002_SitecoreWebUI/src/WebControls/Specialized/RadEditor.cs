/*
 * Wraps a Telerik rich text editor as a field control. Writing a value runs Configure, which
 * applies the editor profile, and then the loadRichTextContent pipeline before the result reaches
 * the editor. Every read of Html, Value or GetValue runs saveRichTextContent over the editor's
 * current content. OnInit sets up the inner editor and makes sure a ScriptManager exists.
 * OnPreRender defers the profile's scripts and styles, the media prefixes and the client constants
 * to the page's PreRenderComplete, and the result of Configure is state shared by AddScripts and
 * AddStyles.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using SC=Sitecore;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Pipelines;
using Sitecore.Resources.Media;
using Sitecore.Shell.Controls.RichTextEditor;
using Sitecore.Shell.Controls.RichTextEditor.Pipelines.LoadRichTextContent;
using Sitecore.Shell.Controls.RichTextEditor.Pipelines.SaveRichTextContent;
using Sitecore.StringExtensions;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Extensions;
using Telerik.Web.UI;
using Control=System.Web.UI.Control;

namespace Sitecore.Web.UI.WebControls.Specialized
{
	[ValidationProperty("Html"), FieldControl("Rich Text"), FieldControl("html")]
	public class RadEditor : WebControl, IFieldControl, INamingContainer
	{
		protected global::Telerik.Web.UI.RadEditor Editor;
		/// <summary>
		/// Null until Configure runs; afterwards it holds the scripts and styles the profile
		/// produced.
		/// </summary>
		private EditorConfigurationResult result;

		public RadEditor() : base(HtmlTextWriterTag.Div)
		{
			Editor = new global::Telerik.Web.UI.RadEditor();
		}

		public string Html { get { return GetValue(); } }
		public Item Item { get; set; }

		public string Source { get; set; }

		public string Value { get { return GetValue(); } set { SetValue(value); } }

		public Control GetControl(bool readOnly, bool enabled = true, bool visible = true)
		{
			if (readOnly)
			{
				// The literal shows the editor's raw content, not the save-pipeline output that
				// Value returns.
				return new LiteralControl { Text = Editor.Content, Visible = visible };
			}

			Visible = visible;

			if (!enabled)
			{
				Enabled = false;
				// A disabled editor switches to preview mode instead of editing.
				Editor.EditModes = EditModes.Preview;
				return this;
			}

			Editor.Enabled = true;

			Enabled = true;
			return this;
		}

		public string GetValue()
		{
			var args = new SaveRichTextContentArgs(Editor.Content);

			using (new LongRunningOperationWatcher(250, "saveRichTextContent"))
			{
				CorePipeline.Run("saveRichTextContent", args);
			}
			return args.Content;
		}

		public void SetValue(string value)
		{
			Configure();
			SetRadContent(value);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			Editor.EnableResize = false;

			Editor.DialogOpener.EnableViewState = false;
			Editor.DialogOpener.Window.EnableViewState = false;

			Editor.DialogHandlerUrl = "/sitecore/shell/Controls/Rich Text Editor/Telerik.Web.UI.DialogHandler.aspx";

			Editor.EnableViewState = false;

			Editor.CssClass = "field-value";
			Editor.Width = Unit.Percentage(100);

			// A newly created manager has no parent, so it is added here. Clearing its slot in
			// Page.Items first lets the added manager register itself during init without finding
			// a prior entry, so later GetCurrent calls in this class return it.
			var scriptManager = ScriptManager.GetCurrent(Page) ?? new ScriptManager();

			if (scriptManager.Parent == null)
			{
				Page.Items[typeof(ScriptManager)] = null;
				Controls.Add(scriptManager);
			}

			Controls.Add(Editor);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Registration waits until every control on the page has finished PreRender.
			Page.PreRenderComplete += OnPreRenderComplete;
		}

		private void AddScripts()
		{
			// Configure runs here only if SetValue never did, so result is set before AddStyles
			// reads it; AddStyles depends on running after this method.
			if (result == null) Configure();

			// For example, markup <script src="/a.js"> yields "/a.js". Each URL is registered as
			// an include keyed by itself, so a repeated URL is registered once.
			var scripts = Regex.Matches(result.Scripts.ToString(), @"src="".*?""", RegexOptions.IgnoreCase | RegexOptions.Multiline).OfType<Match>().Where(m => m.Success);

			scripts.Select(m => m.Value.Replace(@"src=""", string.Empty).Trim('"')).ForEach(m => ScriptManager.RegisterClientScriptInclude(this, GetType(), m, m));

			const string script = "/sitecore/shell/Controls/Rich Text Editor/RichText Commands.js";
			ScriptManager.RegisterClientScriptInclude(this, GetType(), script, script);
		}

		private void AddStyles()
		{
			if (Page.Header != null)
			{
				// The replacement collapses ". ." to ".", so ". .x" becomes ".x". Without a page
				// header no styles are added.
				Page.Header.Controls.Add("<style type='text/css'>" + result.Styles.ToString().Replace(". .", ".") + "</style>");
			}
		}

		private void Configure()
		{
			// The profile is read with the rights of the request's own user, never of a user that the query names.
			var user = SC.Context.User;

			using (new SC.Security.Accounts.UserSwitcher(user))
			using (new SC.SecurityModel.SecurityEnabler())
			{
				// An empty Source selects the default profile. The item is looked up in the
				// context database, then in core, and the assertion fails if neither has it.
				var profile = string.IsNullOrEmpty(Source) ? SC.Configuration.Settings.HtmlEditor.DefaultProfile : Source;
				var item = (SC.Context.Database.GetItem(profile) ?? SC.Configuration.Factory.GetDatabase("core").GetItem(profile));

				Assert.IsTrue(item != null, "HTML editor profile \"{0}\" not found.".FormatWith(profile));

				var config = EditorConfiguration.Create(item);
				// The editor language comes from the "la" query string.
				config.Language = SC.Web.WebUtil.GetQueryString("la");

				result = config.Apply(Editor);
			}
		}

		private void OnPreRenderComplete(object sender, EventArgs e)
		{
			RegisterMediaPrefixes();
			AddScripts();
			AddStyles();
			RenderScriptConstants();
		}

		private void RegisterMediaPrefixes()
		{
			var mediaPrefixes = new StringBuilder();

			foreach (var mediaPrefix in MediaManager.Provider.Config.MediaPrefixes)
			{
				// For example, prefixes ~/media and -/media become "|~\/media|-\/media", escaped
				// for a JavaScript string.
				mediaPrefixes.Append("|" + mediaPrefix.Replace(@"\", @"\\").Replace(@"/", @"\/"));
			}

			ScriptManager.RegisterClientScriptBlock(this, GetType(), "mediaPrefixes", "var prefixes = '" + mediaPrefixes + "';", true);
		}

		/// <summary>
		/// Registers startup scripts that remove the client components of the editor, its dialog
		/// opener and its window when they are present.
		/// </summary>
		private void RemoveTelerikComponents()
		{
			var scriptManager = ScriptManager.GetCurrent(Page);
			scriptManager.RegisterStartupScript("var rad_component=Sys.Application.findComponent('" + Editor.ClientID + "'); if (rad_component != null){ Sys.Application.removeComponent(rad_component)}", this);
			scriptManager.RegisterStartupScript("rad_component=Sys.Application.findComponent('" + Editor.DialogOpener.ClientID + "'); if (rad_component != null){ Sys.Application.removeComponent(rad_component)}", this);
			scriptManager.RegisterStartupScript("rad_component=Sys.Application.findComponent('" + Editor.DialogOpener.Window.ClientID + "'); if (rad_component != null){ Sys.Application.removeComponent(rad_component)}", this);
		}

		private void RenderScriptConstants()
		{
			var scriptManager = ScriptManager.GetCurrent(Page);
			// scItemID is always the null ID here; scClientID is this control's client ID.
			scriptManager.RegisterStartupScript(@"var scItemID='{0}', scLanguage = '{1}', scClientID = '{2}';".FormatWith(SC.Data.ID.Null, SC.Context.Language.Name, ClientID), this);
			RemoveTelerikComponents();
		}

		private void SetRadContent(string value)
		{
			var args = new LoadRichTextContentArgs(value);

			using (new LongRunningOperationWatcher(250, "loadRichTextContent"))
			{
				CorePipeline.Run("loadRichTextContent", args);
			}

			Editor.Content = args.Content;
		}
	}
}
