/*
 * Event data holding a settable list of strings.
 */
using System.Collections.Generic;

namespace VelriVia.events
{
  public class StoreUsersListEventArgs
  {

    public StoreUsersListEventArgs()
    {
    }

    public List<string> List { get; set; }
  }

}
