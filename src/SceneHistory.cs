/*
 * Keeps the back-navigation trail on a fixed-size SceneStack. Each entry holds a scene name, an
 * optional OnBack callback and a Backable flag. Push trims the top before adding: a non-backable
 * top is replaced by the next push, and a repeat of the top scene replaces it. REMOVE, LOGO, LOGIN
 * and TITLE clear the whole trail.
 */
using System;

public class SceneHistory {

    private readonly SceneStack history;

    public SceneHistory() {
        this.history = new SceneStack();
    }

    public Data CurrentScene {
        get { return this.history.CurrentScene; }
    }

    public Data PreviousScene {
        get { return this.history.PreviousScene; }
    }

    public void Clear() {
        this.history.Clear();
    }

    public void Push(SceneName scene, Action<SceneName> onback = null) {
        // 同じシーン連続して来たなら履歴にのこさない
        var currentScene = history.CurrentScene;
        // First a top entry that cannot be returned to is dropped, then a top entry for the same
        // scene. For example, [MAINPAGE, QUEST] plus QUEST ends as [MAINPAGE, QUEST] carrying the
        // new callback.
        if (currentScene != null && !currentScene.Backable) {
            history.Pop();
        }
        currentScene = history.CurrentScene;
        if (currentScene != null && currentScene.SceneName == scene) {
            history.Pop();
        }

        var data = new Data { SceneName = scene, OnBack = onback };
        switch (scene) {
            // 戻るボタンを無効にする場合
            case SceneName.REMOVE:
            case SceneName.LOGO:
            case SceneName.LOGIN:
            case SceneName.TITLE:
                // 履歴クリア
                history.Clear();
                data.Backable = false;
                break;
            // 戻るボタンを有効にする場合
            case SceneName.MAINPAGE:
            case SceneName.QUEST:
            case SceneName.ARCADE:
            case SceneName.DECKEDIT:
            case SceneName.CARDMANEGEMENT:
            case SceneName.GACHA:
            case SceneName.MENU:
            case SceneName.TUTORIAL:
            case SceneName.CHALLENGE:
            case SceneName.ADVENTURER:
                data.Backable = true;
                break;
            case SceneName.ARKIT:
            case SceneName.ARCORE:
                // currentScene was re-read after the first trim. So DECKEDIT followed by ARKIT
                // gives a non-backable ARKIT entry, which the next push removes.
                if (currentScene != null && currentScene.SceneName == SceneName.DECKEDIT) {
                    // カメラセットのみ表示中
                    data.Backable = false;
                }else {
                    // 他から来た場合
                    data.Backable = true;
                }
                break;
            // Scenes not listed, such as SHOP, TRADE, BATTLE and STORYPLAYBACK, stay in the
            // history only until the next push replaces them.
            default:
                data.Backable = false;
                break;
        }
        this.history.Push(data);
    }

    public Data Pop() {
        return this.history.Pop();
    }

    /// <summary>
    /// A single history entry. SceneController.BackScene calls OnBack when navigation returns to
    /// this entry.
    /// </summary>
    public class Data {
        public SceneName SceneName;
        public Action<SceneName> OnBack;
        public bool Backable;
    }
}
