// States of the main quest (Quest.currentMainQuestState, a byte): 0 started, 1 done (reward waits), 2 all done
public static class QuestState
{
	public const byte START = 0;
}
