using System.Linq;
using System.Web.UI;
using System.Collections;
using Sitecore.Diagnostics;
using Sitecore.Utils;
using System.Collections.Generic;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents the collection of items with parser indentifier objects
  /// </summary>
  /// <typeparam name="TItem">
  /// The type of the item.
  /// </typeparam>
  [PersistChildren(false)]
  [ParseChildren(true, "Items")]
  public abstract class ItemCollection<TItem> : IEnumerable<TItem>
  {
    /// <summary>
    /// Items exposes this list directly, so parser-added entries land in it unchecked.
    /// </summary>
    private readonly List<TItem> itemsList;

    /// <summary>
    /// Indexer for access to the item definition within the collection 
    /// by its name
    /// </summary>
    /// <param name="name">
    /// Item name.
    /// </param>
    /// <returns>
    /// object which has name equals to parameter
    /// </returns>
    public abstract TItem this[string name] { get; }

    #region Construction

    protected ItemCollection()
    {
      itemsList = new List<TItem>();
    }

    #endregion

    #region Public properties

    public int Count
    {
      get
      {
        return itemsList.Count;
      }
    }

    /// <summary>
    /// Returned as a non-generic IList so the page parser can add declared children; anything added
    /// there is cast to TItem only when enumerated.
    /// </summary>
    [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
    public IList Items
    {
      get
      {
        return itemsList;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="TItem"/> at the specified index.
    /// </summary>
    /// <value></value>
    public TItem this[int index]
    {
      get
      {
        // Reading checks the range; writing relies on the list's own bounds check.
        Assert.ArgumentCondition((index > -1) && (index < itemsList.Count), "index", "Index is out of the allowed range");
        return itemsList[index];
      }
      set
      {
        itemsList[index] = value;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Adds item to the collection
    /// </summary>
    /// <param name="item">
    /// The item.
    /// </param>
    /// <returns>
    /// Index of newly added object
    /// </returns>
    public virtual int Add(TItem item)
    {
      // Goes through IList so the new index can be returned.
      return ((IList)itemsList).Add(item);
    }

    /// <summary>
    /// Adds a range of items to the collection.
    /// </summary>
    /// <param name="items">
    /// The items to add.
    /// </param>
    /// <returns>
    /// Number of added items.
    /// </returns>
    public virtual int Add(IEnumerable<TItem> items)
    {
      Assert.ArgumentNotNull(items, "items");

      // The sequence is enumerated twice, once to add and once to count, so it should yield the
      // same items each time.
      items.ForEach((i) => this.Add(i));
      return items.Count();
    }

    /// <summary>
    /// Clears the collection of all items.
    /// </summary>
    public void Clear()
    {
      itemsList.Clear();
    }

    /// <summary>
    /// Removes item from the collection
    /// </summary>
    /// <param name="item">
    /// Object ti remove from collection
    /// </param>
    public void Remove(TItem item)
    {
      itemsList.Remove(item);
    }
    #endregion

    #region IEnumerable implementations

    IEnumerator IEnumerable.GetEnumerator()
    {
      return itemsList.GetEnumerator();
    }
    #endregion

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    /// <filterpriority>1</filterpriority>
    public IEnumerator<TItem> GetEnumerator()
    {
      foreach (object item in itemsList)
      {
        // The cast fails here for a wrong-typed entry added through Items.
        yield return (TItem)item;
      }
    }
  }
}
