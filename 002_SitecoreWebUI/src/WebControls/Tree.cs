/*
 * Server side of a client tree of items, backed by a DataContext that holds the view name, root,
 * filter and show-root setting. The selected item's ID travels in a hidden input rendered just
 * before the tree's div. Child nodes are fetched by postback: RaisePostBackEvent reads "nodeid"
 * from the request, and ReadChildren writes the JSON node model straight to the response.
 * GetDataModel builds that model recursively, opening each node on the path to the selected item.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Resources;
  using Sitecore.Serialization;
  using Sitecore.Web.UI.HtmlControls;
  using Sitecore.Web.UI.WebControls.Extensions;

  public class Tree : WebControl, IPostBackEventHandler, INamingContainer
  {
    protected readonly DataContext DataContext;
    /// <summary>
    /// Posts the selected item's ID back with the form; Selected and SelectedItem read it.
    /// </summary>
    protected HtmlInputHidden SelectedNode;
    private string cachedUniqId;

    public Tree() : base(HtmlTextWriterTag.Div)
    {
      SelectedNode = new HtmlInputHidden();
      DataContext = new DataContext();

      DataViewName = "Master";
      Root = ItemIDs.RootID.ToString();
    }

    public string SelectedNodeClientId
    {
      get
      {
        return SelectedNode.ClientID;
      }
    }

    public string DataViewName
    {
      get
      {
        return DataContext.DataViewName;
      }
      set
      {
        Assert.ArgumentNotNullOrEmpty(value, "value");
        DataContext.DataViewName = value;
      }
    }

    public string Filter
    {
      get
      {
        return DataContext.Filter;
      }
      set
      {
        DataContext.Filter = value;
      }
    }

    public string Root
    {
      get
      {
        return DataContext.Root;
      }
      set
      {
        Assert.ArgumentNotNullOrEmpty(value, "value");
        DataContext.Root = value;
      }
    }

    public string Selected
    {
      get
      {
        return SelectedNode.Value;
      }
      set
      {
        SelectedNode.Value = value ?? string.Empty;
      }
    }

    public Item SelectedItem
    {
      get
      {
        if (string.IsNullOrEmpty(Selected))
        {
          return null;
        }

        return DataContext.GetItem(Selected);
      }
    }

    public bool ShowRoot
    {
      get
      {
        return DataContext.ShowRoot;
      }
      set
      {
        DataContext.ShowRoot = value;
      }
    }

    protected string Active { get; set; }

    /// <summary>
    /// With nodeId "-1" and ShowRoot set, the result is the root item alone; with "-1" and no
    /// ShowRoot, it is the root's children. Any other ID first becomes the new Root, a change that
    /// stays in the DataContext, and that item's children are returned. The current selection is
    /// resolved so the model opens the nodes leading to it.
    /// </summary>
    public void ReadChildren(string nodeId)
    {
      IEnumerable<Item> items;

      if (nodeId == "-1" && ShowRoot)
      {
        items = new List<Item> { DataContext.GetItem(Root) };
      }
      else
      {
        if (nodeId != "-1")
        {
          Root = nodeId;
        }
        items = DataContext.GetChildren(DataContext.GetItem(Root)).ToArray();
      }

      var selected = (Item)null;
      if (!string.IsNullOrEmpty(Selected))
      {
        selected = DataContext.GetItem(Selected);
      }

      Page.Response.SendJson(GetDataModel(items, selected));
    }

    public override void RenderBeginTag(HtmlTextWriter writer)
    {
      // The hidden input goes before the div's opening tag, so it sits outside the tree markup.
      // RenderChildren is left empty so the input is not written a second time.
      SelectedNode.RenderControl(writer);
      base.RenderBeginTag(writer);
    }

    /// <summary>
    /// ASP.NET routes a postback that targets this control's UniqueID here. The argument is
    /// ignored, and the node ID comes from the request.
    /// </summary>
    public void RaisePostBackEvent(string eventArgument)
    {
      ReadChildren(Page.Request["nodeid"]);
    }

    /// <summary>
    /// Each item becomes an object with state, children, attr and data. Ancestors of the selection
    /// get "open", and their children are built by recursion. Other items get "closed" if they have
    /// children, or "none" if not, with an empty children array. For example, with the selection's
    /// long ID /{R}/{A}/{B}, item {A} is open and recursed into, while {B} is marked selected and
    /// is not expanded.
    /// </summary>
    protected virtual string GetDataModel(IEnumerable<Item> items, Item selected)
    {
      var longIdPath = selected != null ? selected.Paths.LongID : string.Empty;

      var builder = new ScriptBuilder(null).StartArray()
        .ForEach(
          items,
          (b, i) => b.Argument(null, false)
                   .Option("state", IsItemInPath(i, selected, longIdPath) ? "open" : i.HasChildren ? "closed" : "none", null, false)
                   .Option("children", IsItemInPath(i, selected, longIdPath) ? GetDataModel(i.Children, selected) : "[]", null, true)
                   .Option("attr", JsonConvert.ToJson(GetAttributes(i, IsSelected(i, selected, longIdPath))), null, true)
                   .Option("data", JsonConvert.ToJson(GetData(i)), null, true)
                   )
                   .EndArray();

      return builder.ToString();
    }
    
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      SelectedNode.ID = "selected";
      Controls.Add(SelectedNode);

      this.cachedUniqId = this.ClientID;
    }
    
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      ScriptManager.GetCurrent(Page).RegisterTreeScripts(this);
    }
    
    protected override void Render(HtmlTextWriter writer)
    {
      base.Render(writer);

      if (writer.InnerWriter != TextWriter.Null)
      {
        RegisterStartupScript();
      }
    }
    
    protected override void RenderChildren(HtmlTextWriter writer)
    {
    }

    protected virtual IDictionary<string, string> GetAttributes(Item item, bool selected)
    {
      return new Dictionary<string, string>
             {
               { "id", item.ID.ToString() },
               { "class", selected ? "selected" : string.Empty }
             };
    }

    protected virtual IDictionary<string, string> GetData(Item item)
    {
      return new Dictionary<string, string>
             {
               { "title", item.DisplayName },
               { "icon", Images.GetThemedImageSource(item.Appearance.Icon, ImageDimension.id16x16) }
             };
    }

    protected virtual bool IsItemInPath(Item item, Item selected, string path)
    {
      // Prefix match on long ID paths: an item is on the path when the selection's path starts
      // with its own, excluding the selected item itself. An empty path, meaning no selection,
      // gives false.
      return !IsSelected(item, selected, path) && !string.IsNullOrEmpty(path) && path.StartsWith(item.Paths.LongID);
    }

    protected virtual bool IsSelected(Item item, Item selected, string path)
    {
      return selected != null && selected.ID == item.ID && !string.IsNullOrEmpty(path);
    }

    private void RegisterStartupScript()
    {
      // "name" carries UniqueID, the value ASP.NET matches to route a postback to
      // RaisePostBackEvent.
      var builder = new ScriptBuilder(null)
          .Selector("#{0}", ClientID)
          .Method("tree")
          .Option("name", this.UniqueID, null, false)
      ;

      ScriptManager.GetCurrent(Page).RegisterTreeScripts(this).RegisterStartupScript(builder.ToString(), this);
    }
  }
}
