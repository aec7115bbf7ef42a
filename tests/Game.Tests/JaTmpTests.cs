using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class JaTmpTests
{
    static CardManager Cards => CardManager.Instance;
    static StageManager StageObj => Object.FindObjectOfType<StageManager>();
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
    static string Tap(CCard card) => GameRun.Do("click " + PathOf(card.transform), "wait 1");
    static string Desc(CCard c) => c == null ? "-" : $"{c._poolName}{c._cardNum}{(c._status == CARD_STATUS.BACK ? "b" : "")}{(c._isActiveCard ? "" : "i")}";
    static bool l0(CCard c) => Cards.LineCardList[(int)c._cardLine][0] == c;

    [Theory]
    [InlineData(GameMode.Three)]
    public void Explore(GameMode mode)
    {
        var log = new StringBuilder();
        GameRun.StartInLobby();
        GameRun.Do("send \"UI Root/ui_popup_mission\" OnClickClose", "wait 1");
        AppManager.Instance.SwitchGameMode(mode);
        log.Append(GameRun.Do("click \"UI Root/IngameUI/TouchToStart\"", "wait 5"));
        CCard last = null;
        for (int round = 0; round < 120; round++)
        {
            log.AppendLine($"coin {StageObj._coin} moves {Cards.MoveInfoStack.Count} stock {Cards.AppearCardList.Count} idx {Cards._currentAppearIndex} waste {Desc(Cards._appear1Card)} {Desc(Cards._appear2Card)} {string.Join(",", Cards.Appear3Card.Select(Desc))} | " + string.Join(",", Cards.AppearCardList.Select(Desc)) + " found " + string.Join(" ", Cards.ResultCardList.Select(l => l.Count)));
            bool moved = false;
            var candidates = Cards.LineCardList.Where(l => l.Count > 0).Select(l => l[l.Count - 1]).Where(c => !(c._cardNum == 13 && l0(c))).ToList();
            if (Cards._appear1Card != null) candidates.Insert(0, Cards._appear1Card);
            foreach (var c in candidates)
            {
                if (c == last) continue;
                int before = Cards.MoveInfoStack.Count;
                string o = Tap(c);
                if (o.Trim().Length > 0) log.AppendLine(o);
                if (Cards.MoveInfoStack.Count != before) { log.AppendLine($"moved {Desc(c)} coin {StageObj._coin}"); moved = true; last = c; break; }
            }
            if (moved) continue;
            var stock = Cards.AppearCardList.Where(c => c._status == CARD_STATUS.BACK).OrderBy(c => c._depth).LastOrDefault();
            if (stock != null) { log.AppendLine("draw " + Desc(stock)); last = null; log.Append(Tap(stock)); }
            else { log.AppendLine("recycle"); log.Append(GameRun.Do("click \"UI Root/CardParent/CardManager/BackCard/Back\"", "wait 1")); }
        }
        System.IO.File.WriteAllText("/tmp/JA/x3.txt", log.ToString());
    }
}
