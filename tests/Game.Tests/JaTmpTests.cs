using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class JaTmpTests
{
    static CardManager Cards => CardManager.Instance;
    static string PathOf(Transform t)
    {
        string path = "";
        for (; t != null; t = t.parent)
        {
            int nth = 1;
            for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; i++)
                if (t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeSelf) nth++;
            path = "/" + t.name + (nth > 1 ? "#" + nth : "") + path;
        }
        return "\"" + path.Substring(1) + "\"";
    }

    [Fact]
    public void Tutorial()
    {
        var cmds = new StringBuilder();
        var log = new StringBuilder();
        string Do(string c) { cmds.AppendLine(c); string o = GameRun.Do(c); log.AppendLine("> " + c).Append(o); return o; }
        GameRun.Start();
        Do("wait 12");
        Do("click \"UI Root/MenuPurchase/restaurant/BtnObj/Btn\"");
        Do("wait 5");
        var tm = Cards._tutorialManager;
        for (int i = 0; i < 60 && tm._isTutorialOn; i++)
        {
            if (tm._canClickTutorialCard)
            {
                var tc = tm.CurrentMoveCard();
                var card = Cards.GetTutorialCardPos(tc._poolName, tc._cardNum);
                Do("click " + PathOf(card.transform));
            }
            else Do("send \"UI Root/CardParent/TutorialManager\" ClickBubble");
            Do("wait 1");
        }
        Do("wait 2");
        Do("click \"UI Root/BotUI/ItemIcons/NewGame\"");
        Do("wait 1");
        Do("tree \"UI Root/IngameUI\"");
        Do("send \"UI Root/BotUI\" OnClickExit");
        Do("wait 5");
        log.AppendLine($"state {GameRun.Stage} popup {GameRun.Popup} coin {Object.FindObjectOfType<StageManager>()._coin}");
        Do("send \"UI Root/Result\" ClickOkButton");
        Do("wait 5");
        log.AppendLine($"state {GameRun.Stage} popup {GameRun.Popup}");
        if (GameRun.Popup == "ui_popup_mission") { Do("send \"UI Root/ui_popup_mission\" OnClickClose"); Do("wait 1"); }
        Do("click \"UI Root/IngameUI/TouchToStart\"");
        Do("wait 3");
        log.AppendLine($"state {GameRun.Stage} popup {GameRun.Popup} games {AppManager.Instance.UserPlay.totalGameCount} deck {Cards._oneCardRandomIndex}/{Cards._oneCardGameNumber}");
        log.AppendLine($"state {GameRun.Stage} popup {GameRun.Popup} tut {AppManager.Instance.UserPlay.tutorialIndex}");
        System.IO.File.WriteAllText("/tmp/JA/tut-cmds.txt", cmds.ToString());
        System.IO.File.WriteAllText("/tmp/JA/tut-log.txt", log.ToString());
    }
}
