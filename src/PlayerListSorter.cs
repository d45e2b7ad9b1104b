/*
 * Orders the score chart: most kills first, and among equal kills the fewest deaths first.
 */
using System.Collections.Generic;

public class PlayerListSorter : IComparer<PlayerClass>
{
   public int Compare(PlayerClass a, PlayerClass b)
   {
      if(a.kills != b.kills)
         return b.kills.CompareTo(a.kills);
      return a.deaths.CompareTo(b.deaths);
   }
}
