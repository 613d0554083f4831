/*
 * Singleton registry of rule extractors that gathers every client validation rule applying to a
 * validator. Each extractor is asked in registration order, and null answers are removed, so one
 * validator can yield several rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Sitecore.Diagnostics;
using Sitecore.Utils;
using Sitecore.Web.UI.Validation.ClientRules;

namespace Sitecore.Web.UI.Validation
{
  public class ClientValidationAdapterFactory
  {
    private ClientValidationAdapterFactory()
    {
      this.ruleExtractors = new List<IClientRuleExtractor>
        {
          new RequiredRule(),
          new NotEqualRule(),
          new RegularExpressionRule(),
          new CustomRule(),
          new RangeRule(),
          new StringLengthRule()
        };
    }

    public static ClientValidationAdapterFactory Instance
    {
      get
      {
        // Double-checked locking on a volatile field means concurrent first access creates exactly
        // one instance.
        if (ClientValidationAdapterFactory.instance == null)
        {
          lock (ClientValidationAdapterFactory.syncRoot)
          {
            if (ClientValidationAdapterFactory.instance == null)
            {
              ClientValidationAdapterFactory.instance = new ClientValidationAdapterFactory();
            }
          }
        }

        return ClientValidationAdapterFactory.instance;
      }
    }

    public void Add(IClientRuleExtractor ruleExtractor)
    {
      Assert.ArgumentNotNull(ruleExtractor, "ruleExtractor");

      // Only one extractor per concrete type is kept; adding another instance of a registered type
      // is silently ignored.
      if (!this.ruleExtractors.Exists(p => p.GetType() == ruleExtractor.GetType()))
      {
        this.ruleExtractors.Add(ruleExtractor);
      }
    }

    public IEnumerable<ClientValidationRule> GetClientValidationRules(object validator)
    {
      if (validator != null)
      {
        var rules = new List<ClientValidationRule>();

        // A validator that is itself an extractor adds its own rule first, before the registered
        // extractors add theirs.
        if (validator is IClientRuleExtractor)
        {
          var extractor = validator as IClientRuleExtractor;
          rules.Add(extractor.GetRule(validator));
        }

        this.ruleExtractors.ForEach(r => rules.Add(r.GetRule(validator)));

        return rules.Compact();
      }

      // A null validator yields an empty sequence rather than null.
      return Enumerable.Empty<ClientValidationRule>();
    }

    private readonly List<IClientRuleExtractor> ruleExtractors;
    private static volatile ClientValidationAdapterFactory instance;
    private static object syncRoot = new object();
  }
}
