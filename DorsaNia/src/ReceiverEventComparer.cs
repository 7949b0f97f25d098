/*
 * Treats two queued receiver events as equal when their generator events carry equal ids, compared
 * through object.Equals, so two null ids count as equal.
 */
using System;
using System.Collections.Generic;
using DorsaNia.API;

namespace DorsaNia
{
    class ReceiverEventComparer : IEqualityComparer<LockedQueueNode<ReceiverEvent>>
    {
        //Two ReceiverEvents are equal if their GeneratorEvent ids are equal
        public bool Equals(LockedQueueNode<ReceiverEvent> x, LockedQueueNode<ReceiverEvent> y)
        {
            return (object.Equals(x.Element.GeneratorEvent.Id, y.Element.GeneratorEvent.Id));            
        }

        public int GetHashCode(LockedQueueNode<ReceiverEvent> obj)
        {
            return (obj.Element.GeneratorEvent.GetHashCode());
        }
    }
}
