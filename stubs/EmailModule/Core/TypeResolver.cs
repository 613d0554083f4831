// Stand-in for the email module's type resolver: an item of a message template becomes a message.
using System;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Modules.EmailCampaign.Messages;

namespace Sitecore.Modules.EmailCampaign.Core
{
    public class TypeResolver
    {
        private static readonly string[] MessageTemplates = { "HTML Message", "Plain Text Message", "Text Message" };

        public MessageItem GetCorrectMessageObject(Item item)
        {
            return item != null && MessageTemplates.Contains(item.TemplateName, StringComparer.OrdinalIgnoreCase) ? new MessageItem(item) : null;
        }
    }
}
