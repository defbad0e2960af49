/*
 * Awards quests from what happened in a shot. OnBallWillBePotted turns the potting ball's turn
 * flags into quest ids, and OnWon adds id 121 when no shot was missed; HandleCompletedQuests
 * matches these ids against the player's three current quests. A matched quest only moves from
 * status 0 to 1 and raises the quest notification flag in PlayerPrefs. pottedBallsThisTurn counts
 * pots until OnTurnEnded resets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance { get; private set; }

    public static int QUEST_UNLOCK_LEVEL = 4;

    private int pottedBallsThisTurn = 0;

    private void Awake()
    {
        Instance = this;
    }

    public void HandleCompletedQuests(HashSet<int> completedQuests)
    {
        // Only the three slots are checked; a quest already ready or claimed keeps its status, and
        // ids not held by any slot are ignored.
        for (int i = 0; i < 3; ++i)
        {
            if (completedQuests.Contains(PlayerData.Instance.GetQuest(i)) && PlayerData.Instance.GetQuestStatus(i) == 0)
            {
                PlayerData.Instance.SetQuestStatus(i, 1);
                PlayerPrefs.SetInt("QuestNotificationActive", 1);
            }
        }
    }

    public void OnBallWillBePotted(Ball.TurnData ballTurnData, int ballNumber)
    {
        var firstTurn = GameManager.Instance.firstTurn;
        var hitTriangle = ballTurnData.hitTriangle;
        var hitBumper = ballTurnData.hitBumper;
        var hitOtherBall = ballTurnData.hitOtherBall;

        // Ids 0–6 are single conditions or their negations, 100–116 pairs and a triple of them,
        // 117–119 repeated hits, and 120 a second pot in one turn.
        HashSet<int> triggeredQuests = new HashSet<int>();
        if (hitTriangle) triggeredQuests.Add(0);
        if (hitBumper) triggeredQuests.Add(1);
        if (hitOtherBall) triggeredQuests.Add(2);
        if (firstTurn) triggeredQuests.Add(3);
        if (!hitBumper) triggeredQuests.Add(4);
        if (!hitTriangle) triggeredQuests.Add(5);
        if (!hitOtherBall) triggeredQuests.Add(6);
        // The ball quest is 50 plus the ball number mod 8, so balls 3 and 11 both give 53;
        // multiples of 8 give 50 and are excluded, and it is added only while
        // GameManager.anyBallPotted is false.
        var ballQuest = 50 + ballNumber % 8;
        if (!GameManager.Instance.anyBallPotted && ballQuest >= 51)
        {
            triggeredQuests.Add(ballQuest);
        }
        if (hitBumper && hitTriangle) triggeredQuests.Add(100);
        if (hitBumper && hitOtherBall) triggeredQuests.Add(101);
        if (firstTurn && hitBumper) triggeredQuests.Add(102);
        if (hitBumper & !hitTriangle) triggeredQuests.Add(103);
        if (hitBumper & !hitOtherBall) triggeredQuests.Add(104);
        if (hitTriangle && hitOtherBall) triggeredQuests.Add(105);
        if (firstTurn && hitTriangle) triggeredQuests.Add(106);
        if (hitTriangle & !hitBumper) triggeredQuests.Add(107);
        if (hitTriangle & !hitOtherBall) triggeredQuests.Add(108);
        if (firstTurn && hitOtherBall) triggeredQuests.Add(109);
        if (firstTurn & !hitBumper) triggeredQuests.Add(110);
        if (firstTurn & !hitTriangle) triggeredQuests.Add(111);
        if (firstTurn & !hitOtherBall) triggeredQuests.Add(112);
        if (!hitBumper && !hitTriangle) triggeredQuests.Add(113);
        if (!hitBumper && !hitOtherBall) triggeredQuests.Add(114);
        if (!hitTriangle && !hitOtherBall) triggeredQuests.Add(115);
        if (!hitBumper && !hitTriangle && !hitOtherBall) triggeredQuests.Add(116);
        if (ballTurnData.hitBumperTwice) triggeredQuests.Add(117);
        if (ballTurnData.hitOtherBallTwice) triggeredQuests.Add(118);
        if (ballTurnData.hitTriangleTwice) triggeredQuests.Add(119);
        pottedBallsThisTurn++;
        if (pottedBallsThisTurn >= 2) triggeredQuests.Add(120);

        HandleCompletedQuests(triggeredQuests);
    }

    public void OnTurnEnded()
    {
        pottedBallsThisTurn = 0;
    }

    public void OnWon()
    {
        if (!GameManager.Instance.anyShotMissed)
        {
            HashSet<int> triggeredQuests = new HashSet<int>();
            triggeredQuests.Add(121);
            HandleCompletedQuests(triggeredQuests);
        }
    }
}
