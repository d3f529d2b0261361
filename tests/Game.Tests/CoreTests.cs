// Rules of the game's core classes: obscured prefs that survive a restart, expiry timers, csv tables.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
	[Fact]
	public void CryptPrefs_ListsAndDictionariesSurviveSaveAndReload()
	{
		// The second name holds a space and quotes, and its date is empty, so the list's string
		// form must carry both through a save unchanged.
		var vip = new List<PVipStatus> { new PVipStatus("Vip-1", "2030-01-02T03:04:05.0000000Z"), new PVipStatus("Vip \"2\"", "") };
		GCryptPlayerPrefs.SetList("pvz_shop_listVipStatus", PVipStatus.Value2String(vip));

		var quests = new Dictionary<int, PQuestStatus>();
		quests[7] = new PQuestStatus { csvSeq = 7, count = 3, isRewared = true, isComplete = true, isNew = false };
		GCryptPlayerPrefs.SetDictionary("pvz_quest_dic", PQuestStatus.Value2String(quests));

		var grades = new Dictionary<int, GCryptValue<int>> { { 1, new GCryptValue<int>(3) }, { 12, new GCryptValue<int>(2) } };
		GCryptPlayerPrefs.SetString("pvz_usr_m_hashClearGrade", PCommon.Dic2String(grades));
		GCryptPlayerPrefs.SetInt("pvz_usr_heart", 4);
		GCryptPlayerPrefs.SetBool("pvz_usr_bgm", true);
		GCryptPlayerPrefs.SetFloat("pvz_usr_nutpoint", 1.5f);
		// Save is followed by PlayerPrefs.Reload before any read, so the asserts below check what
		// was saved, not only what the writes left in memory.
		GCryptPlayerPrefs.Save();

		PlayerPrefs.Reload();

		// The raw PlayerPrefs value under the same key must not contain the name as plain text.
		Assert.DoesNotContain("Vip-1", PlayerPrefs.GetString("pvz_shop_listVipStatus"));	// kept obscured

		var vipBack = new List<PVipStatus>();
		PVipStatus.String2Value(vipBack, GCryptPlayerPrefs.GetList("pvz_shop_listVipStatus"));
		Assert.Equal(2, vipBack.Count);
		Assert.Equal("Vip \"2\"", vipBack[1].prefabName);
		Assert.Equal("2030-01-02T03:04:05.0000000Z", vipBack[0].expireDate);

		var questsBack = new Dictionary<int, PQuestStatus>();
		PQuestStatus.String2Value(questsBack, GCryptPlayerPrefs.GetDictionary("pvz_quest_dic"));
		Assert.Equal(3, questsBack[7].count);
		Assert.True(questsBack[7].isComplete);

		var gradesBack = new Dictionary<int, GCryptValue<int>>();
		// Grades go through PCommon's dictionary string, stored as a plain obscured string rather
		// than through SetDictionary.
		PCommon.String2Dic(gradesBack, GCryptPlayerPrefs.GetString("pvz_usr_m_hashClearGrade", string.Empty));
		Assert.Equal(2, gradesBack[12].value);

		Assert.Equal(4, GCryptPlayerPrefs.GetInt("pvz_usr_heart", 5));
		Assert.True(GCryptPlayerPrefs.GetBool("pvz_usr_bgm", false));
		Assert.Equal(1.5f, GCryptPlayerPrefs.GetFloat("pvz_usr_nutpoint", 0));
		// A key that was never set gives back the default passed in.
		Assert.Equal(5, GCryptPlayerPrefs.GetInt("pvz_usr_clover_missing", 5));
		// A list that was never set reads as null, not as an empty list.
		Assert.Null(GCryptPlayerPrefs.GetList("pvz_missing_list"));
	}

	[Fact]
	public void RemainTime_ExpiresAndReadsBackItsString()
	{
		var timer = new PRemainTime();
		// The arguments are taken as hours, minutes and seconds: 0, 30, 0 formats as 30:00 and
		// reattaches with 1799 to 1800 seconds left.
		timer.Reset(0, 30, 0);
		Assert.False(timer.IsExpired());
		Assert.Equal("30:00", timer.ToFormatString(false, true, true));

		var back = new PRemainTime();
		Assert.True(back.Attach(timer.ToString()));
		// A range, because a second may pass between Reset and this read.
		Assert.InRange(back.GetRemainSeconds(), 1799, 1800);
		// Attach reports false for a string it cannot parse.
		Assert.False(back.Attach("not a time"));

		var vip = new PRemainTime();
		vip.ResetDay(5);
		// Five days plus two more read back as 7.
		vip.AddDay(2);
		Assert.Equal("7", vip.ToDayString());

		var past = new PRemainTime();
		// A negative seconds value puts the end 90 seconds in the past. The remaining time stops
		// at 0, while the past time starts at 90 and may have reached 91.
		past.Reset(0, 0, -90);
		Assert.True(past.IsExpired());
		Assert.Equal(0, past.GetRemainSeconds());
		Assert.InRange(past.GetPastSeconds(), 90, 91);
	}

	/// <summary>
	/// Each csv row is written as name|count|ratio|nothing, so one string compare checks every
	/// column. No file has a nothing column, so that part shows what GetItem_Str gives for an
	/// absent key; the asserts expect empty.
	/// </summary>
	class RowParser : GCSVParser
	{
		public readonly List<string> rows = new List<string>();
		public RowParser() { SetCallback(OnCallback); }
		void OnCallback(Dictionary<string, string> hashValue)
		{
			rows.Add(string.Format("{0}|{1}|{2}|{3}", GetItem_Str(hashValue, "name"), GetItem_Int(hashValue, "count"),
				GetItem_Float(hashValue, "ratio"), GetItem_Str(hashValue, "nothing")));
		}
	}

	[Fact]
	public void CsvManager_LoadsOneFilePerCallAndHandsRowsByColumn()
	{
		string res = Path.Combine(m_dir, "res");
		Directory.CreateDirectory(Path.Combine(res, "Csv"));
		// A.csv has CRLF endings, a quoted field holding a comma, and a row with empty count and
		// ratio that read as 0 and 0. A trailing blank line must give no row.
		File.WriteAllText(Path.Combine(res, "Csv", "A.csv"), "name,count,ratio\r\n\"Item, big\",3,0.5\r\nplain,,\r\n\r\n");
		// B.csv puts its columns in another order, uses LF endings and has doubled quotes inside a
		// quoted field.
		File.WriteAllText(Path.Combine(res, "Csv", "B.csv"), "count,name\n9,\"say \"\"hi\"\"\"\n");
		string oldRoot = Resources.Root;
		// The Root setter drops the index and the cache, so the files just written are found. The
		// finally block puts the old root back for the tests that follow.
		Resources.Root = res;
		try
		{
			var a = new RowParser();
			var b = new RowParser();
			var c = new RowParser();
			var csv = new GCSVManager();
			csv.Add(a, "Csv/A");
			csv.Add(b, "Csv/B");

			// Load handles one queued file per call and returns true while more remain.
			Assert.True(csv.Load());		// A loaded, B remains
			Assert.Equal(new[] { "Item, big|3|0.5|", "plain|0|0|" }, a.rows);
			Assert.Empty(b.rows);
			Assert.False(csv.Load());		// B loaded, none remain
			Assert.Equal(new[] { "say \"hi\"|9|0|" }, b.rows);

			csv.Add(c, "Csv/B");
			// Loading c twice still leaves one row, so the second call adds nothing.
			csv.Load(c);
			csv.Load(c);
			Assert.Single(c.rows);
		}
		finally
		{
			Resources.Root = oldRoot;
		}
	}
}
