using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI
{
  /// <summary>
  /// Builds a jQuery call chain: $(selector).method(argument, {option: value}).method(...).
  /// Each call returns the builder, whose state tells which calls may follow.
  /// </summary>
  public class ScriptBuilder
  {
    private readonly StringBuilder script;
    private readonly List<string> requires = new List<string>();
    private readonly Stack<string> closers = new Stack<string>();
    private ScriptBuilderStates state = ScriptBuilderStates.None;
    private bool emptyArgument;

    public ScriptBuilder(string script = null)
    {
      this.script = new StringBuilder(script ?? string.Empty);
    }

    /// <summary>
    /// Names a client module that the script needs; the script runs once the modules are loaded.
    /// </summary>
    public ScriptBuilder Require(string module)
    {
      Assert.ArgumentNotNullOrEmpty(module, "module");
      this.requires.Add(module);
      return this;
    }

    /// <summary>
    /// The jQuery object itself, for its own methods: $.method(...).
    /// </summary>
    public ScriptBuilder Selector()
    {
      this.script.Append("$");
      this.state = ScriptBuilderStates.Selector;
      return this;
    }

    public ScriptBuilder Selector(string selector, params object[] args)
    {
      Assert.ArgumentNotNull(selector, "selector");
      this.script.Append("$(").Append(Json(args.Length == 0 ? selector : string.Format(selector, args))).Append(")");
      this.state = ScriptBuilderStates.Selector;
      return this;
    }

    /// <summary>
    /// Calls <paramref name="name"/>; with <paramref name="method"/>, calls that method with the name
    /// as its first argument, as jQuery UI widgets take their methods: .method("name", ...).
    /// </summary>
    public ScriptBuilder Method(string name, string method = null)
    {
      Assert.ArgumentNotNullOrEmpty(name, "name");
      this.Expect(ScriptBuilderStates.Selector | ScriptBuilderStates.MethodOrArgument | ScriptBuilderStates.Option, "method");
      this.CloseObject();
      if (this.closers.Count > 0 && this.closers.Peek() == ")")
      {
        this.script.Append(this.closers.Pop());
      }

      this.script.Append('.').Append(method ?? name).Append('(');
      this.closers.Push(")");
      if (method != null)
      {
        this.script.Append(Json(name));
      }

      this.state = method != null ? ScriptBuilderStates.Argument : ScriptBuilderStates.Method;
      this.emptyArgument = false;
      return this;
    }

    /// <summary>
    /// Adds an argument to the current call or element to the current array: JSON when quoted, the
    /// text as it is otherwise. A null or empty unquoted argument only starts the next element.
    /// </summary>
    public ScriptBuilder Argument(object value, bool quote = true)
    {
      this.Expect(ScriptBuilderStates.MethodOrArgument | ScriptBuilderStates.Option | ScriptBuilderStates.Array, "argument");
      this.CloseObject();
      if (this.state == ScriptBuilderStates.Argument)
      {
        this.script.Append(',');
      }

      string text = value == null ? string.Empty : quote ? Json(value) : value.ToString();
      this.script.Append(text);
      this.emptyArgument = text.Length == 0;
      this.state = ScriptBuilderStates.Argument;
      return this;
    }

    /// <summary>
    /// Adds a function of the parameters as an argument; without parameters, the script itself, such
    /// as a call that gives the argument.
    /// </summary>
    public ScriptBuilder FunctionArgument(string body, params string[] parameters)
    {
      return this.Argument(parameters == null || parameters.Length == 0 ? body : Function(body, parameters), false);
    }

    /// <summary>
    /// Adds name: value to the options object of the current call or element, unless
    /// <paramref name="condition"/> rejects the value. A raw value is written as it is, JSON or script.
    /// </summary>
    public ScriptBuilder Option<T>(string name, T value, System.Func<T, bool> condition = null, bool raw = false)
    {
      Assert.ArgumentNotNullOrEmpty(name, "name");
      this.Expect(ScriptBuilderStates.MethodOrOption | ScriptBuilderStates.Argument | ScriptBuilderStates.Array, "option");
      if (condition != null && !condition(value))
      {
        return this;
      }

      if (this.state == ScriptBuilderStates.Option)
      {
        this.script.Append(',');
      }
      else
      {
        this.script.Append(this.state == ScriptBuilderStates.Argument && !this.emptyArgument ? ",{" : "{");
      }

      this.script.Append(Json(name)).Append(':').Append(raw ? System.Convert.ToString(value) : Json(value));
      this.state = ScriptBuilderStates.Option;
      return this;
    }

    public ScriptBuilder FunctionOption(string name, string body, System.Func<string, bool> condition, params string[] parameters)
    {
      return condition == null || condition(body) ? this.Option(name, Function(body, parameters), null, true) : this;
    }

    /// <summary>
    /// Starts an array: with a name, as an option of the current options object.
    /// </summary>
    public ScriptBuilder StartArray(string name = null)
    {
      if (name != null)
      {
        this.Option(name, "[", null, true);
        this.closers.Push("]}");
      }
      else
      {
        this.script.Append('[');
        this.closers.Push("]");
      }

      this.state = ScriptBuilderStates.Array;
      return this;
    }

    public ScriptBuilder EndArray()
    {
      this.CloseObject();
      Assert.IsTrue(this.closers.Count > 0 && this.closers.Peek().StartsWith("]"), "No array is open");
      bool named = this.closers.Pop() != "]";
      this.script.Append(']');
      this.state = named ? ScriptBuilderStates.Option : ScriptBuilderStates.Argument;
      this.emptyArgument = false;
      return this;
    }

    public ScriptBuilder ForEach<T>(IEnumerable<T> items, System.Action<ScriptBuilder, T> action)
    {
      foreach (T item in items)
      {
        action(this, item);
      }

      return this;
    }

    /// <summary>
    /// The script with every open object, call and array closed.
    /// </summary>
    public override string ToString()
    {
      string text = this.script + (this.state == ScriptBuilderStates.Option ? "}" : string.Empty) + string.Concat(this.closers);
      return this.requires.Count == 0 ? text : "require(" + Json(this.requires) + ",function(){" + text + "})";
    }

    private void CloseObject()
    {
      if (this.state == ScriptBuilderStates.Option)
      {
        this.script.Append('}');
        this.state = ScriptBuilderStates.Argument;
        this.emptyArgument = false;
      }
    }

    private void Expect(ScriptBuilderStates allowed, string call)
    {
      if ((allowed & this.state) != this.state)
      {
        throw new System.InvalidOperationException("A " + call + " can't follow the state " + this.state);
      }
    }

    private static string Function(string body, IEnumerable<string> parameters)
    {
      return "function(" + string.Join(",", parameters ?? Enumerable.Empty<string>()) + "){" + body + "}";
    }

    private static string Json(object value)
    {
      return JsonConvert.SerializeObject(value);
    }
  }
}
