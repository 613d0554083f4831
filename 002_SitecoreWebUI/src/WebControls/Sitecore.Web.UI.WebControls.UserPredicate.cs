/*
 * Named predicate for JSON exchange: Title maps to "title" and Predicate to "exps". The
 * parameterless constructor leaves both null.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using Newtonsoft.Json;
  
  internal class UserPredicate
  {
    public UserPredicate()
    {
    }

    public UserPredicate(string title, Predicate predicate)
    {
      this.Title = title;
      this.Predicate = predicate;
    }
    
    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("exps")]
    public Predicate Predicate { get; set; }
  }
}
