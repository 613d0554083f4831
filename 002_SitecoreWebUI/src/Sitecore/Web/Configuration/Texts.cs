/*
 * Fixed English strings for prompts, filter controls, dialog buttons and validation messages,
 * shared as compile-time constants so every caller uses the same wording. Because they are const,
 * their values are copied into each calling assembly when that assembly is compiled, so a changed
 * value reaches callers only after they are rebuilt.
 */
namespace Sitecore.Web.Configuration
{
  public static class Texts
  {
    public const string LEAVE_WITHOUT_SAVING_MESSAGE = "Leave without saving?";

      public const string CUSTOM_FILTER = "Custom Filter";

      public const string THERE_ARE_NO_RECORDS_TO_VIEW = "There are no records to view";

      public const string OR = "Or";

      public const string AND = "And";

      public const string FILTER_CRITERIA = "Filter Criteria";

      public const string PLEASE_ENTER_FILTER_NAME = "Please enter the filter name";

      public const string SAVE = "Save";

      public const string CANCEL = "Cancel";

      public const string SEARCH_IN_LIST = "Search in list";

      public const string FILTERS = "Filters";

      public const string CUSTOMIZE_FILTERS = "Customize Filters";

      public const string SAVED_FILTERS = "Saved Filters";

      public const string SAVE_FILTER = "Save filter";

      public const string YES = "Yes";

      public const string NO = "No";

      public const string ARE_YOU_SURE_YOU_WANT_TO_DELETE_THIS_CUSTOMIZED_FILTER = "Are you sure you want to delete this customized filter?";

      public const string DELETE = "Delete";

      /// <summary>
      /// This is a format string: pass it through string.Format with one argument, or the literal
      /// {0} ends up in the shown text.
      /// </summary>
      public const string ADD_OR_REMOVE___FROM_YOUR_FAVORIT_LIST = "Add or remove {0} from your Favorites list.";

      public const string ERROR = "Error";

      public const string WARNING = "Warning";

      public const string NOTIFICATION = "Notification";

      public const string MORE_DETAILS = "More details";

      public const string LESS_DETAILS = "Less details";

      /// <summary>
      /// This and the next string end with a colon, so they read as a lead-in to the messages
      /// listed after them.
      /// </summary>
      public const string THERE_ARE_A_FEW_ISSUES = "There are a few issues:";

      public const string THERE_ARE_A_FEW_SUGGESTIONS = "There are a few suggestions:";

      public const string GO_TO_FIELD = "Go to field";

      public const string MORE = "More";

      public const string LESS = "Less";

      public const string SELECTED = "Selected";

      public const string ALL = "All";

      public const string BACK = "Back";
  }
}
