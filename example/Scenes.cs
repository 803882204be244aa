/*
 * Builds each scene's object tree in code. Register maps build index 0 to the launcher and 1 and 2
 * to the two games, and it stores a detached row as the prefab "shoot/self_rank". The game
 * builders nest their screens under a "Canvas" root. They use Child, which places an object at a
 * local x, y and sets it active or not, and Add, which does the same and attaches one component.
 * The builders run while UnityHost is loading, so no script wakes until a builder returns.
 */
using UnityEngine;
using UnityEngine.UI;

// The host's part: builds the scenes and the prefab in place of the Unity scene files, which are
// not in the project, with every object that the scripts Find. Art is not drawn.
public static class Scenes
{
    public static void Register()
    {
        UnityHost.RegisterScene(0, Launcher);
        UnityHost.RegisterScene(1, HiteFinger);
        UnityHost.RegisterScene(2, MilkCow);
        // The row is built as a root, then RegisterPrefab detaches it into the Resources assets.
        // This keeps GameObject.Find from reaching it. It also leaves the row whole through the
        // later LoadScene in Program.Start, which marks every root destroyed.
        GameObject row = new GameObject("self_rank");
        Add<Text>(row, "rank", -300, 0);
        Add<Text>(row, "name", -100, 0);
        Add<Text>(row, "score", 100, 0);
        Add<Image>(row, "head", 300, 0);
        UnityHost.RegisterPrefab("shoot/self_rank", row);
    }

    public static void Launcher()
    {
        // The launcher scene is this one root; the open command finds it by this exact name and
        // sends it OpenGame.
        new GameObject("SmallInTo").AddComponent<SmallInTo>();
    }

    public static void HiteFinger()
    {
        GameObject canvas = new GameObject("Canvas");
        GameObject start = Child(canvas, "UIStart");
        Backgrounds(start);
        Child(start, "hint", 0, 200);
        Child(start, "finger", 384, -530);
        Add<Button>(start, "Button_Start", 0, -200);
        Child(start, "Tooth_Top", 0, 300);
        Child(start, "Tooth_Down", 0, -600);

        // PlayGame, Lose, Lose_early and Ranking all start inactive, so after load only UIStart's
        // branch is visible to GameObject.Find and to show; changing screens takes SetActive.
        GameObject play = Child(canvas, "PlayGame", 0, 0, false);
        Backgrounds(play);
        Child(play, "start", 990, 200);
        Child(play, "game", 990, 200);
        Child(play, "Two", 990, 200);
        Child(play, "Three", 990, 200);
        GameObject score = Child(play, "Score", 0, 400);
        for (int i = 1; i <= 3; i++)
        {
            // x is i*100-200: score1 sits at -100, score2 at 0 and score3 at 100.
            Add<Image>(score, "score" + i, i * 100 - 200, 0);
        }
        Child(play, "Tooth_top", 0, 300);
        Child(play, "Tooth_down", 0, -700);
        Child(play, "mask", 0, 0, false);
        Child(play, "finger", 0, -530);
        for (int i = 1; i <= 3; i++)
        {
            Child(play, i.ToString(), 0, 0, false);
        }

        GameObject lose = Child(canvas, "Lose", 0, 0, false);
        Add<Button>(lose, "again", 0, -300);
        Child(canvas, "Lose_early", 0, 0, false);

        GameObject ranking = Child(canvas, "Ranking", 0, 0, false);
        RankTypes(ranking);
        GameObject self = Child(ranking, "Self", 0, 400);
        Add<Text>(self, "curscore", -300, 0);
        Add<Text>(self, "dayscore", 0, 0);
        Add<Text>(self, "highscore", 300, 0);
        // Child returns the new object, so the chain builds Ranking/Rank/View/rank, each at 0, 0.
        Child(Child(Child(ranking, "Rank"), "View"), "rank");
        Add<Button>(ranking, "quit", -200, -600);
        Add<Button>(ranking, "again", 200, -600);
        GameObject tips = Child(ranking, "Tips", 0, 0, false);
        Add<Text>(tips, "yuanyin", 0, 0);

        // Waking is held off during the build, so these two scripts wake only once the whole scene
        // exists; roots wake in creation order, with Canvas first and GameMgr second.
        GameObject root = new GameObject("GameMgr");
        root.AddComponent<GameMgr>();
        root.AddComponent<DateMessage>();
    }

    public static void MilkCow()
    {
        GameObject canvas = new GameObject("Canvas");
        GameObject start = Child(canvas, "ShootStart");
        Add<Button>(start, "Button_Start", 0, -200).gameObject.AddComponent<ShootPlayShoot>();

        GameObject play = Child(canvas, "PlayGame", 0, 0, false);
        GameObject gun = Child(play, "Gun", 0, -500);
        Child(gun, "fire", 0, 150, false);
        GameObject trigger = Add<Button>(gun, "gun", 0, 0).gameObject;
        trigger.AddComponent<ShootPlayShoot>();
        Child(trigger, "mask", 0, 0, false);
        GameObject score = Child(play, "score", 0, 500);
        Add<Image>(score, "score1", 40, 0);
        Add<Image>(score, "score2", -40, 0).gameObject.SetActive(false);
        GameObject targets = Child(play, "Target");
        GameObject players = Child(play, "Player");
        for (int i = 1; i <= 6; i++)
        {
            // Targets and cows 1-3 start on the right, 4-6 on the left; each crosses along its own facing.
            float side = i <= 3 ? 789 : -789;
            // Rows step down by 150 in threes: i = 1 and 4 give 300, 2 and 5 give 150, and 3 and 6
            // give 0.
            float row = 300 - (i - 1) % 3 * 150;
            GameObject target = Add<Animator>(targets, "target" + i, side, row).gameObject;
            // Each cow sits 75 below its target, for example player1 at (789, 225) under target1
            // at (789, 300).
            GameObject cow = Child(players, "player" + i, side, row - 75);
            (i <= 3 ? cow : target).transform.Rotate(new Vector3(0, 180, 0));
        }

        GameObject lose = Child(canvas, "Lose", 0, 0, false);
        Add<Image>(lose, "fail", 0, -474);
        Add<Button>(lose, "again", 0, -300);

        GameObject ranking = Child(canvas, "Ranking", 0, 0, false);
        RankTypes(ranking);
        GameObject self = Child(ranking, "Self", 0, 400);
        Add<Text>(self, "Score", -300, 0);
        Add<Text>(self, "CurScore", 0, 0);
        Add<Text>(self, "HighScore", 300, 0);
        // These names differ from the other game's ranking (view and content, not View and rank),
        // and lookups match names exactly.
        Child(Child(Child(ranking, "Rank"), "view"), "content");
        Add<Button>(ranking, "Reset", -200, -600);
        Add<Button>(ranking, "Quit", 200, -600);

        new GameObject("GameMgr").AddComponent<ShootGameMgr>();
    }

    private static void Backgrounds(GameObject screen)
    {
        for (int i = 1; i <= 5; i++)
        {
            Child(screen, "player0" + i, 0, 0, false);
        }
    }

    private static void RankTypes(GameObject ranking)
    {
        GameObject types = Child(ranking, "TopType", 0, 300);
        for (int i = 0; i < 3; i++)
        {
            Child(types, "type" + i, 0, 0, false);
        }
        Add<Button>(types, "left", -300, 0);
        Add<Button>(types, "right", 300, 0);
    }

    private static T Add<T>(GameObject parent, string name, float x, float y) where T : Component, new()
    {
        return Child(parent, name, x, y).AddComponent<T>();
    }

    /// <summary>
    /// Every new GameObject starts as a root, and setting parent moves it off the root list into
    /// the parent's children. Activity is set last; while a scene loads, SetActive wakes nothing.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y, 0);
        child.SetActive(active);
        return child;
    }
}
