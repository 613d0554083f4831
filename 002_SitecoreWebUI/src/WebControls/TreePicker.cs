/*
 * Combo box field control that drops down a Tree and keeps no selection of its own: Value,
 * SelectedItem and Root all read or write the tree. Source is another name for Root, and an empty
 * root falls back to the content root ID. OnInit adds the tree with its root shown. OnLoad sets
 * the client script that builds the displayed text and, when an item is selected, stores its ID in
 * Value and a display-name path in Text.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Linq;
  using System.Web.UI;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Web.UI.WebControls.Specialized;

  [FieldControl("reference"), FieldControl("tree"), FieldControl("droptree"), FieldControl("ParentID")]
  public class TreePicker : ComboBox, IFieldControl, INamingContainer
  {
    private Tree tree;

    public TreePicker() : this(new Tree())
    {
    }

    public TreePicker(Tree tree)
    {
      this.tree = tree;
    }

    public Item SelectedItem
    {
      get
      {
        return tree.SelectedItem;
      }
    }

    public override string Value
    {
      get
      {
        return tree.Selected;
      }
      set
      {
        tree.Selected = value;
      }
    }

    public string Root
    {
      get
      {
        return tree.Root;
      }
      set
      {
        tree.Root = string.IsNullOrEmpty(value) ? ItemIDs.RootID.ToString() : value;
      }
    }

    public string Source
    {
      get
      {
        return Root;
      }
      set
      {
        Root = value;
      }
    }

    protected Tree TreeInstance
    {
      get
      {
        return tree;
      }
      set
      {
        tree = value;
      }
    }

    /// <summary>
    /// Enabled ends up true only when readOnly is false and enabled is true; Visible follows
    /// visible in every case.
    /// </summary>
    public virtual Control GetControl(bool readOnly = false, bool enabled = true, bool visible = true)
    {
      Enabled = !readOnly;
      Visible = visible;

      if (!enabled && !readOnly)
      {
        Enabled = false;
      }
      else if (enabled && !readOnly)
      {
        Enabled = true;
      }

      return this;
    }

    public virtual string GetValue()
    {
      return Value;
    }

    public virtual void SetValue(string value)
    {
      Value = value;
    }

    protected override void OnInit(EventArgs e)
    {
      tree.Root = Root;
      // With the root shown, GetItemPath puts the root's own ID back at the start of the path.
      tree.ShowRoot = true;
      base.OnInit(e);

      tree.ID = "tree";
      CloseOnClick = true;

      Controls.Add(tree);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The client value is the jstree path of the clicked node, joined with slashes after a
      // leading slash.
      ClientGetValue = "return '/' + $('#" + tree.ClientID + "').jstree('get_path', e.target, false).join('/'); ";

      var item = tree.SelectedItem;
      if (item == null)
      {
        return;
      }

      Value = item.ID.ToString();
      Text = GetItemPath(tree.SelectedItem.Paths.LongID);
    }

    /// <summary>
    /// Example: a selection with long ID /{R}/{A}/{B} under root {A}, whose long ID is /{R}/{A}, is
    /// cut to /{B}. With ShowRoot the root is put back to give /{A}/{B}, and each ID is then
    /// resolved to its display name. IDs that don't resolve are dropped, and if none remain the
    /// result is empty.
    /// </summary>
    protected virtual string GetItemPath(string id)
    {
      var path = id;
      var root = SelectedItem.Database.GetItem(tree.Root);

      // An item outside the root has no path below it.
      if (root == null || path.IndexOf(root.Paths.LongID, StringComparison.InvariantCulture) < 0)
      {
        return string.Empty;
      }

      path = path.Substring(path.IndexOf(root.Paths.LongID, StringComparison.InvariantCulture));

      path = path.Replace(root.Paths.LongID, string.Empty);

      if (tree.ShowRoot)
      {
        path = "/" + root.ID + path;
      }

      string[] values =
        path.Split('/').Where(i => !string.IsNullOrEmpty(i)).Select(i => SelectedItem.Database.GetItem(i)).Where(i => i !=
          null).Select(i => i.DisplayName).ToArray();

      return values.Any() ? "/" + string.Join("/", values.ToArray()) : string.Empty;
    }
  }
}
