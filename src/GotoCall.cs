/*
 * Wraps a telephony call, taking a state payload from the update data when the call is created and
 * collecting the leg id from each later update whose data casts to that payload, while hiding
 * several actions the base call would offer.
 */
using System.Collections.Generic;
using UC.Common;
using UC.Common.Device;
using UC.Common.Device.Features;
using UC.Common.Extensions;

namespace Device.Goto
{
   public class GotoCall : Call
   {
      protected internal GotoCall (ITelephonyFeature parent, CallUpdateInfo info) : base (parent, info)
      {
         // CurrentState is set only here, since Update records leg ids but does not replace it.
         CurrentState = info.Data.Cast <StateObject> ();	
      }

      public StateObject CurrentState { get; private set; }

      public HashSet <string> CallLegs { get; } = new HashSet <string> ();

      /// <summary>
      /// ANDing with each complement removes these flags whatever the base allows, while any other
      /// base flags pass through unchanged.
      /// </summary>
      public override CallAction Actions =>
         base.Actions &
         ~CallAction.Conference &
         ~CallAction.ExternalTransfer &
         ~CallAction.HoldAndAnswer &
         ~CallAction.OneButtonTransfer &
         ~CallAction.Redirect &
         ~CallAction.ReplacePickup &
         ~CallAction.SendDigit &
         ~CallAction.Unhold &
         ~CallAction.Resume;

      public override Misc.UpdateResult Update (CallUpdateInfo info)
      {
         Misc.UpdateResult result = base.Update (info);

         StateObject stateObject = info.Data.Cast <StateObject> ();
         // When the data does not cast to a StateObject, the base result is still returned but no
         // leg is recorded.
         if (stateObject == null)
         {
            return result;
         }
         // The HashSet ignores repeats, so a leg id sent in several updates is stored once.
         CallLegs.Add (stateObject.LegId);

         return result;
      }

      public class StateObject
      {
         public string CallId { get; set; }
         public string LegId { get; set; }

         public string Participant { get; set; }
      }
   }
}
