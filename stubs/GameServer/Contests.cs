// Contests: the running and the ended contests (9300), entering one (9301), its ranking (9302), the rewards by rank (9303),
// the contest's cast (9304) and its result with the score (9305). The seed's "contests" start and end relative to the server's start;
// "contestRanks" are the other anglers' scores, the player's own entries are its "contests" ({tIndex, score, rewarded}).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		static readonly long contestBase = Now;

		static long ContestTime(JToken c, string k) { return contestBase + (long)c[k] * 60000; }

		JToken ContestOf(JObject q) { return state["contests"].FirstOrDefault(c => (int)c["tIndex"] == ((int?)q["tIndex"] ?? -1)); }

		static JArray Entries(JObject p) { return (JArray)(p["contests"] ?? (p["contests"] = new JArray())); }

		// The scores of a contest, best first (the shortest time for the time contests, tType 5 and 6; else the most).
		List<JObject> Ranking(JToken c)
		{
			int t = (int)c["tIndex"];
			List<JObject> r = state["contestRanks"].Where(e => (int)e["tIndex"] == t).Select(e => new JObject { ["userID"] = e["userID"], ["score"] = e["score"] })
				.Concat(state["players"].Children<JObject>().SelectMany(p => (p["contests"] ?? new JArray()).Where(e => (int)e["tIndex"] == t && e["score"].Type != JTokenType.Null)
					.Select(e => new JObject { ["userID"] = p["userID"], ["score"] = e["score"] }))).ToList();
			return (int)c["tType"] >= 5 ? r.OrderBy(e => (float)e["score"]).ToList() : r.OrderByDescending(e => (float)e["score"]).ToList();
		}

		JObject ContestInfo(JToken c, JObject p)
		{
			List<JObject> r = Ranking(c);
			int my = r.FindIndex(e => (long)e["userID"] == (long)p["userID"]);
			JObject top = r.Count > 0 ? Player((long)r[0]["userID"]) : null;
			JObject a = new JObject { ["tIndex"] = c["tIndex"], ["stTime"] = ContestTime(c, "stMin"), ["endTime"] = ContestTime(c, "endMin"), ["fishID"] = c["fishID"],
				["tType"] = c["tType"], ["tArea"] = c["tArea"], ["eventType"] = c["eventType"], ["topScore"] = top == null ? -1 : r[0]["score"], ["topUser"] = top?["userName"] ?? "",
				["topSocialIDX"] = top?["socialIDX"] ?? "-1", ["topSocialType"] = top?["socialType"] ?? 0, ["topProfileType"] = top?["info"]["profileType"] ?? 0,
				["topPictureID"] = top?["info"]["pictureID"] ?? 0, ["myRank"] = my < 0 ? -1 : my + 1, ["myScore"] = my < 0 ? -1 : r[my]["score"] };
			return a;
		}

		// The reward of an ended contest by the player's rank, sent once by mail; true if one was sent.
		bool ContestReward(JToken c, JObject p)
		{
			JObject e = Entries(p).Children<JObject>().FirstOrDefault(x => (int)x["tIndex"] == (int)c["tIndex"]);
			List<JObject> r = Ranking(c);
			int rank = r.FindIndex(x => (long)x["userID"] == (long)p["userID"]) + 1;
			JToken rw = state["answers"]["9303"]["reward_list"].FirstOrDefault(x => (int)x["eventType"] == (int)c["eventType"] && (int)x["stRank"] <= rank && rank <= (int)x["endRank"]);
			if (e == null || e["rewarded"] != null || rank == 0 || rw == null)
				return false;
			e["rewarded"] = 1;
			int top = (rank * 20 + r.Count - 1) / r.Count; // the top 5%, 10%, ... 30% (3101-3106)
			SendLetter(p, top <= 6 ? "3101" : "Contest reward", top <= 6 ? (3100 + top).ToString() : "Thanks for taking part.", (int)rw["sortID"], 0, (long)rw["amount"]);
			if (top <= 6)
				((JArray)p["mail"]["letterData"]).Last["letterType"] = 0;
			dirty = true;
			return true;
		}

		partial void Contests(int num, JObject p, JObject q, ref JObject a)
		{
			if (num < 9300 || num > 9305 || num == 9303)
				return;
			if (p == null)
			{
				a = Ret(99);
				return;
			}
			JObject info = (JObject)p["info"];
			JToken c = ContestOf(q);
			bool running = c != null && ContestTime(c, "stMin") <= Now && Now < ContestTime(c, "endMin");
			JObject entry = c == null ? null : Entries(p).Children<JObject>().FirstOrDefault(x => (int)x["tIndex"] == (int)c["tIndex"]);
			switch (num)
			{
				case 9300: // type 1 the contests not yet ended, 2 the ended ones (their rewards sent: letterAlarm); 2 none
				{
					bool ended = (int?)q["type"] == 2;
					JArray list = new JArray(state["contests"].Where(x => ContestTime(x, "endMin") <= Now == ended).Select(x => ContestInfo(x, p)));
					int letter = ended ? state["contests"].Where(x => ContestTime(x, "endMin") <= Now).Count(x => ContestReward(x, p)) : 0;
					a = Ret(list.Count > 0 ? 1 : 2, new JObject { ["letterAlarm"] = letter > 0 ? 1 : 0, ["list"] = list });
					break;
				}
				case 9301: // enter a running contest, each entry for the entry energy (tournamentEnergy); the first keeps the player's entry: 2 not running, 4 not enough energy
				{
					int price = (int)state["answers"]["1110"]["tournamentEnergy"];
					if (!running)
						a = Ret(2);
					else if (!Pay(info, 3, price))
						a = Ret(4, Wallet(info));
					else
					{
						if (entry == null)
							Entries(p).Add(new JObject { ["tIndex"] = c["tIndex"], ["score"] = null });
						dirty = true;
						a = Ret(1, Wallet(info));
					}
					break;
				}
				case 9302: // the ranking of a contest: 2 no such contest
				{
					if (c == null)
					{
						a = Ret(2);
						break;
					}
					List<JObject> r = Ranking(c);
					int my = r.FindIndex(e => (long)e["userID"] == (long)p["userID"]);
					a = Ret(1, new JObject { ["myRank"] = my < 0 ? -1 : my + 1, ["myScore"] = my < 0 ? -1 : r[my]["score"], ["list"] = new JArray(r.Select(e =>
					{
						JObject o = Player((long)e["userID"]);
						return new JObject { ["userName"] = o["userName"], ["userLV"] = o["info"]["userLV"], ["socialIDX"] = o["socialIDX"], ["socialType"] = o["socialType"],
							["countryCode"] = state["countryCode"], ["score"] = e["score"], ["licenseID"] = o["info"]["licenseID"], ["profileType"] = o["info"]["profileType"],
							["pictureID"] = o["info"]["pictureID"] };
					})) });
					break;
				}
				case 9304: // the contest's cast: a cast in its area (as 1200) whose fish is the contest's, rare for the rare contests (even tType); 4 not running or not entered
				{
					if (!running || entry == null)
					{
						a = Ret(4, Wallet(info));
						break;
					}
					JObject cast = null;
					Fishing(1200, p, new JObject { ["areaID"] = c["tArea"] }, ref cast);
					JToken fish = state["answers"]["1100"]["fishData"].FirstOrDefault(f => (int)f["fishID"] == (int)c["fishID"]);
					if ((int)cast["ret"] == 1 && fish != null)
					{
						JObject caught = (JObject)p["catch"];
						int star = (int)caught["fishStar"], rare = (int)c["tType"] % 2 == 0 ? 1 : 0;
						caught["tIndex"] = c["tIndex"];
						caught["fishID"] = fish["fishID"];
						caught["appearID"] = rare;
						caught["fishSTR"] = fish["fishSTR"];
						caught["fishWeight"] = Math.Round((double)fish["fishWeight"] * (0.8 + 0.2 * star), 2);
						caught["fishPrice"] = (int)fish["fishPrice"] * star;
						caught["fishEXP"] = (int)fish["fishEXP"] * (rare + 1);
						cast.Merge(caught);
					}
					a = cast;
					break;
				}
				case 9305: // the result (as 1201, with its fields); a caught fish scores: its weight (tType 1, 2, the best kept), one more (3, 4), its time (5, 6, the best kept).
					// 2 no contest catch, 3 the contest ended before the result
				{
					JObject caught = p["catch"] as JObject;
					if (caught == null || caught["tIndex"] == null || c == null || entry == null)
					{
						a = Ret(2, Wallet(info, new JObject { ["userLV"] = info["userLV"], ["rewardSortID"] = -1 }));
						break;
					}
					JObject res = null;
					Fishing(1201, p, q, ref res);
					int t = (int)c["tType"];
					if (running && (int?)q["battleResult"] == 1)
					{
						float old = entry["score"].Type == JTokenType.Null ? -1 : (float)entry["score"];
						float got = t <= 2 ? (float)caught["fishWeight"] : t <= 4 ? Math.Max(old, 0) + 1 : (float?)q["battleTime"] ?? 0;
						entry["score"] = old < 0 || (t >= 5 ? got < old : got > old) ? got : old;
						dirty = true;
					}
					JObject mine = ContestInfo(c, p);
					res.Merge(new JObject { ["ret"] = running ? 1 : 3, ["rewardItemID"] = 0, ["rewardAmount"] = 0, ["myRank"] = mine["myRank"], ["myScore"] = mine["myScore"] });
					a = res;
					break;
				}
			}
		}
	}
}
