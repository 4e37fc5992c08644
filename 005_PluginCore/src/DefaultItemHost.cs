/*
 * Seeds the base ItemHost with a fixed list of eight property definitions at construction, and
 * GetItemsSnapshot returns them in this order.
 */
using System.Collections.Generic;

class DefaultItemHost : ItemHost
{
    public DefaultItemHost()
    {
        SetItems(new List<BasePropertyDefinition>
        {
            new TextPropertyDefinition(),
            new VersionPropertyDefinition(),
            new akm(),
            new DatePropertyDefinition(),
            new CadPropertyDefinition(),
            new DisciplineBoxProperty(),
            new anx(),
            new agm()
        });
    }
}
