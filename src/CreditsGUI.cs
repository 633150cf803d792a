using UnityEngine;

public class CreditsGUI : GUIBehavior {
  public MenuGUI gameGui;
  /// <summary>
  /// Null until the first OnSubGUI pass; caching it avoids repeating the message lookup and both
  /// replacements on every GUI pass.
  /// </summary>
  protected string labelString = null;
  protected Vector2 scrollPos = new Vector2(0, 0);

  public override void OnSubGUI() {
    if ( labelString == null ) {
      // The placeholders take the Version property and the stored "bi" preference, with -1 passed
      // as GetPref's second argument.
      labelString = GetMsg("Version").Replace("@VERSION@", (string)properties[Property.Version]).Replace("@BI@", GameConfig.instance.GetPref("bi", -1).ToString());
    }
    DoCreditsGUI();
  }

  /// <summary>
  /// One entry is a row with the name left-aligned and the company pushed right by flexible space,
  /// then the contribution line and a 20-pixel gap.
  /// </summary>
  private void GUIPerson(string name, string company, string contribution) {
    GUILayout.BeginHorizontal();
    GUILayout.Label(name, "leftlabel");
    GUILayout.FlexibleSpace();
    GUILayout.Label(company, "rightlabel");
    GUILayout.EndHorizontal();
    GUILayout.Label(contribution);
    GUILayout.Space(20);
  }

  private void SpecialThanks(params string[] names) {
    // params builds a new array on each call, so this in-place sort reruns every pass on a fresh
    // copy.
    System.Array.Sort(names);
    GUILayout.Label(GetMsg("SpecialThanks"));
    // The offset is kept in a field because BeginScrollView returns the updated position, which
    // must carry into the next pass.
    scrollPos = GUILayout.BeginScrollView(scrollPos);
    foreach ( string name in names ) {
      GUILayout.Label(name);
    }
    GUILayout.FlexibleSpace();
    GUILayout.EndScrollView();
  }

  private void DoCreditsGUI() {
    GUILayout.BeginArea(layoutInfo.LayoutRect, GetMsg("DisplayName"), GUI.skin.window);
    GUILayout.Label(labelString);
    GUILayout.Label(DistributionPolicy.secondaryCopyright);
    GUILayout.Space(10);
    GUILayout.BeginHorizontal();
    // Each column is half the area width minus 20, less 5; a 600-wide rect gives (600-20)/2-5 =
    // 285, and both columns plus the 10-pixel gap fill 580.
    GUILayout.BeginVertical(GUILayout.Width((layoutInfo.LayoutRect.width - 20) / 2.0f - 5));
    GUIPerson("Alan Reyes", "Bright Pixel, Inc.", "Production, Game Design, Programming");
    GUIPerson("Dana Whitfield", "Bright Pixel, Inc.", "Production, Game Design, Quality Assurance");
    GUIPerson("Evan Holt", "Bright Pixel, Inc.", "Programming");
    GUIPerson("Lars Ekberg", "Northlight Art", "Modeling, Rigging, Animation, Texturing, Particle Effects, GUI Skin");
    GUIPerson("Paul Brennan", "Brennan Audio", "Music, Sound Effects");
    GUIPerson("Tim Vance", "Blue Lantern Studio", "Particle Effects, Logo, Icon");
    GUILayout.EndVertical();
    GUILayout.Space(10);
    GUILayout.BeginVertical(GUILayout.Width((layoutInfo.LayoutRect.width - 20) / 2.0f - 5));
    GUIPerson("Owen Price", "", "Pathfinding, Putting Up with Reyes");
    GUIPerson("Mark Linden", "Linden Works", "AFX Core Tech and AFX SpellPack");
    GUIPerson("Hugo Bell", "Redwood Interactive", "Additional Design");
    GUIPerson("Nora Bell", "Redwood Interactive", "Additional Design");
    GUIPerson("Gary Fulton", "Redwood Interactive", "Additional Design");
    GUIPerson("Kevin Doyle", "Redwood Interactive", "Additional Design, Additional 2D Art");
    GUILayout.EndVertical();
    GUILayout.EndHorizontal();
    GUILayout.Space(10);
    SpecialThanks(
      "Adam Keller",
      "Brent Sawyer",
      "Coffee Shop I Didn't Have Time to Get Trademark Auth From",
      "Dean Marsh",
      "Eric Stroud",
      "Felix Grant",
      "Gil Harmon",
      "Jonathan 'Jono' Pryce",
      "Ivan Kessler",
      "Laura Finch"
    );
    GUILayout.FlexibleSpace();

    // The cancel input closes the screen as well, so it can be left without the mouse.
    if ( GUILayout.Button(GetMsg("CancelWithShortcut")) || InputHelper.GetCancelDown() ) {
      BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnClick"), SendMessageOptions.DontRequireReceiver);
      gameGui.gameObject.SetActiveRecursively(true);
    }
    GUILayout.EndArea();
  }
}
