/*
 * Team deathmatch with three players: teams balanced, team colours on name tags and scores, and a
 * shot at a team mate that hurts nobody.
 */
using Xunit;

public class TeamTests
{
   [Fact]
   public void TeamsAreBalancedColouredAndSpareTeamMates()
   {
      // The shared folder gives all three processes one hosts.txt, so the joiners find Ann's game
      // in it.
      string folder = Peer.Folder();
      using(Peer a = new Peer(folder, "a"), b = new Peer(folder, "b"), c = new Peer(folder, "c"))
      {
         // Pressing on Deathmatch and letting go on Team Deathmatch picks the team mode.
         a.Do("click Host Game", "type #3 Ann", "type #7 " + Peer.FreePort(), "press Deathmatch", "release Team Deathmatch", "click Start Game", "click Start Game");
         foreach(Peer p in new[] { b, c })
         {
            p.Do("click Join Game", "type #3 " + (p == b ? "Ben" : "Cy"));
            p.Do("click " + p.Number("Button", "Ann's Game"));
            // All three run together so the host can answer each join.
            Peer.Run(0.5f, a, b, c);
         }
         Peer.Run(3, a, b, c);
         // As in the single-player menu test, Jump is pressed before each player takes part, half
         // a second apart.
         a.Do("down Jump");
         Peer.Run(0.5f, a, b, c);
         b.Do("down Jump");
         Peer.Run(0.5f, a, b, c);
         c.Do("down Jump");
         Peer.Run(1, a, b, c);
         string objects = c.Do("objects");
         Assert.Contains("RGBA(0.00, 0.00, 1.00, 1.00) text \"Ann\"", objects);
         Assert.Contains("RGBA(1.00, 0.00, 0.00, 1.00) text \"Ben\"", objects);
         // Ann and Cy blue and Ben red splits the three into teams of two and one.
         Assert.Contains("RGBA(0.00, 0.00, 1.00, 1.00) text \"Cy\"", objects);
         Assert.Contains("Label \"2. Ben\" (384, 0, 128, 24) RGBA(1.00, 0.00, 0.00, 1.00)", a.Do("down Scores", "show"));
         float[] ann = Peer.Position(objects, "Ann"), cy = Peer.Position(objects, "Cy");
         // From the screen centre 512, 384, each world unit of x and z offset from Ann to Cy
         // becomes 7.68 pixels, aiming at Cy.
         a.Do("mouse " + (512 + (cy[0] - ann[0]) * 7.68f) + " " + (384 + (cy[2] - ann[2]) * 7.68f), "down Fire2", "up Fire2");
         Peer.Run(0.6f, a, b, c);
         // No HitText appears, so the shot at a team mate hurt nobody.
         Assert.DoesNotContain("HitText", a.Do("objects"));
      }
   }
}
