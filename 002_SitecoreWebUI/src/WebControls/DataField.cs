/*
 * Abstract base for declaratively configured data fields: nested markup is parsed into properties
 * rather than child controls, and the designer attributes give defaults and property-grid
 * categories. Subclasses such as Field override the two templates to supply defaults when none is
 * set.
 */
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.WebControls
{
  [ParseChildren(true), PersistChildren(false), DefaultProperty("Validators")]
  public abstract class DataField
  {
    /// <summary>
    /// Sets the same defaults the DefaultValue attributes declare, so an instance created in code
    /// matches one parsed from markup that specifies nothing.
    /// </summary>
    protected DataField()
    {
      Importance = Importance.Default;
      Enabled = true;
      Visible = true;
    }

    [DefaultValue(Importance.Default), Themeable(false), Category("Appearance"), Browsable(true)]
    public Importance Importance { get; set; }

    [DefaultValue(false), Themeable(false), Category("Behavior"), Browsable(true)]
    public bool ReadOnly { get; set; }

    [Themeable(false), DefaultValue(true), Category("Behavior"), Browsable(true)]
    public bool Enabled { get; set; }

    [Themeable(false), DefaultValue(true), Category("Behavior"), Browsable(true)]
    public bool Visible { get; set; }

    [Themeable(false), DefaultValue(false), Category("Appearance"), Browsable(true)]
    public virtual string Title { get; set; }

    [Themeable(false), DefaultValue(""), TypeConverter(typeof(AssociatedControlConverter)), IDReferenceProperty]
    protected internal string AssociatedControlId { get; set; }

    [Browsable(false)]
    protected internal virtual ITemplate EditTemplate { get; set; }

    protected internal virtual ITemplate ReadTemplate { get; set; }

    public string Name { get; set; }
  }
}
