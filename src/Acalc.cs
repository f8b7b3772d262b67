/*
 * Edits combat parameters and each side's three cards through an IMGUI panel, runs batches of
 * simulated battles and collects turn counts, hit counts and player-one wins. Then it draws health
 * curves or a turn histogram as scene gizmos and sends the tables to RemoteLogger. The batch
 * helpers do not return results: they call make_battle, which is expected to leave its outcome in
 * b_turns, b_p1_hit, b_p2_hit and p1_win. The stat methods read those shared fields after each
 * call, and the wider runners read p1win_cnt, b_res and the turn bounds that make_stat_battle
 * leaves behind. initialize must run first, because it fills ccnt and cardcs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class Acalc : MonoBehaviour
{
	/// <summary>
	/// Number of card kinds; card letters run from 'A' upward, one letter per kind.
	/// </summary>
	public int ccnt=0;
	public int scnt=0;
	/// <summary>
	/// Filled by initialize with three-letter strings of distinct cards, one per unordered set.
	/// </summary>
	public string[] cardcs; // All posible card combinations
	public string[] cnames;

	public pl_param[] pl = new pl_param[2] {
		new pl_param ("player1"),
		new pl_param ("player2")
	};
	public List<turn_param> btl_log = new List<turn_param>();
	/// <summary>
	/// Turn histogram: brecs[t] counts how many batch battles lasted t turns, so only turn counts 0
	/// to 99 have a slot.
	/// </summary>
	public int[] brecs = new int[100];
	// Output data
	public string b_res;
	public int iter_cnt=1000;
	/// <summary>
	/// Min, mean and max over a batch; the mean uses integer division.
	/// </summary>
	int b_turns_mn, b_turns_mx, b_turns_md;
	public int b_turns;
	int b_p1_hit_mn, b_p1_hit_mx, b_p1_hit_md;
	public int b_p1_hit;
	int b_p2_hit_mn, b_p2_hit_mx, b_p2_hit_md;
	public int b_p2_hit;
	int p1win_cnt=0;
	public bool p1_win=false;
	public bool is_brecs=false;
	public float low_pcnt=0f;
	// How many percent of the player may not fit in the diagram

    // Global calc params
    public static int mx_health;
	int Battle_sword_ddur;
	float Battle_shield_ddur;
	int Skill_repairCount;
	float Skill_defence_k;
	float Skill_damage_k;
	int swordBrakeValue;
	int combo_mul;
	int damage_inc;
    bool is_menu_graph=false;
    bool is_menu_simulate=false;
        
    // gizmos
    void OnDrawGizmos()
	{
        // A y of -100 marks "no previous point", so no segment is drawn into the first sample.
        Vector3 p3 = new Vector3(0,-100,0);
        Vector3 p2 = new Vector3(0,-100,0);
        Vector3 p1 = new Vector3(0,-100,0);
        Vector3 p0 = new Vector3(0,-100,0);

        if ( btl_log.Count > 0 ) { 
			float pos_x = -22;
			float pos_y = -19;
			Gizmos.DrawLine( new Vector3(pos_x,pos_y,0), new Vector3(22,pos_y,0));
			for ( int i=0; i<btl_log.Count; i++ ) {
				float x=pos_x+0.5f*i;
				if ( i%5 == 0 ) {
					Gizmos.color = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
					Gizmos.DrawLine( new Vector3(x,pos_y,0), new Vector3(x,0,0));
				}
				p1 = p0;
				// Health is scaled by 0.0003, so 10000 health plots 3 units above the baseline at
				// y = -16.
				p0 = new Vector3( x, pos_y+0.0003f*btl_log[i].pl2_res_health, 0 );
				Gizmos.color = new Color( 0.2f, 0, 0, 1 );
				Gizmos.DrawCube( p0, new Vector3(0.2f, 0.2f, 0.2f) );
				Gizmos.color = new Color( 1, 0.8f, 0.8f, 1 );
				// Skips the joining line while p1 still holds the -100 marker.
				if ( p1.y > -90.0f )
					Gizmos.DrawLine( p1, p0 );
					
				p3 = p2;
				p2 = new Vector3( x, pos_y+0.0003f*btl_log[i].pl1_res_health, 0 );
				Gizmos.color = new Color( 0, 0.2f, 0, 1 );
				Gizmos.DrawCube( p2, new Vector3(0.2f, 0.2f, 0.2f) );
				Gizmos.color = new Color( 0.8f, 1, 0.8f, 1 );
				if ( p3.y > -90.0f )
					Gizmos.DrawLine( p3, p2 );
			}
		}
		if ( is_brecs ) { 
			float pos_x = -22;
			float pos_y = -19;
			Gizmos.DrawLine( new Vector3(pos_x,pos_y,0), new Vector3(22,pos_y,0));
			Gizmos.DrawLine( new Vector3(pos_x,pos_y,0), new Vector3(pos_x,0,0));
			for ( int i=0; i<100; i++ ) {
				float x=pos_x+0.5f*i;
				// A grid line every 5 samples, which is every 2.5 units at 0.5 units per sample.
				if ( i%5 == 0 ) {
					Gizmos.color = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
					Gizmos.DrawLine( new Vector3(x,pos_y,0), new Vector3(x,0,0));
				}
				p1 = p0;
				// Counts are scaled by 0.01, so 500 battles plot 5 units high.
				p0 = new Vector3( x, pos_y+0.01f*brecs[i], 0 );
				Gizmos.color = new Color( 0.2f, 0, 0, 1 );
				Gizmos.DrawCube( p0, new Vector3(0.2f, 0.2f, 0.2f) );
				Gizmos.color = new Color( 1, 0.8f, 0.8f, 1 );
				if ( p1.y > -90.0f )
					Gizmos.DrawLine( p1, p0 );
			}
		}
	}
	
	public void gui_menu_params()
	{
        string ts;
		
		GUI.Box( new Rect( 10f, 30f, 1004f, 500f ), string.Empty );
		
		for ( int p=0; p<2; p++ ) {
			int px = p*500;
			
			for ( int c=0; c<3; c++ )
			{
				ts = GUI.TextField (new Rect ( px+30+30*c, 100f, 25f, 30f), "" + (pl[p].cards[c] == ' '? "": "" + (pl[p].cards[c])) );
				// An empty field becomes a space, which means no card in that slot.
				pl[p].cards[c] = ts.Length > 0 ? ts[0] : ' ';
				if ( pl[p].cards[c] >= 'a' && pl[p].cards[c] <= 'z' )
					pl[p].cards[c] = (char)(pl[p].cards[c] - 32);
				if ( pl[p].cards[c] < 'A' || pl[p].cards[c] >= ('A'+ccnt) )
				{
					pl[p].cards[c] = ' ';
				}
			}
			GUI.Label( new Rect( px+170, 100, 80, 25 ), pl[p].name );
		}
		
		GUI.Box( new Rect( 20f, 200f, 984f, 2f ), string.Empty );
		
		GUI.Label( new Rect( 20, 240, 80, 25 ), "Здоровье:" );
		// Parsed into a temporary, so PlayerPrefs is written only when the value changes;
		// non-numeric text makes int.Parse throw and stops this pass of the panel.
		int t_mx_health = int.Parse (GUI.TextField (new Rect ( 100f, 240f, 50f, 25f), "" + mx_health));
		
		GUI.Label( new Rect( 20f, 270f, 150f, 25f ), "weaponBaseDamage: " );
		InventoryHelper.weaponBaseDamage = int.Parse (GUI.TextField (new Rect ( 160f, 270f, 40f, 25f), "" + InventoryHelper.weaponBaseDamage));
		
		GUI.Label( new Rect( 500f, 270f, 150f, 25f ), "Разрушение меча: " );
		Battle_sword_ddur = int.Parse (GUI.TextField (new Rect ( 640f, 270f, 40f, 25f), "" + Battle_sword_ddur));
		
		GUI.Label( new Rect( 740f, 270f, 150f, 25f ), "Разрушение щита: " );
		Battle_shield_ddur = float.Parse (GUI.TextField (new Rect ( 870f, 270f, 40f, 25f), "" + Battle_shield_ddur.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture.NumberFormat );
		
		GUI.Label( new Rect( 20f, 300f, 150f, 25f ), "healthRepair: " );
		Skill_repairCount = int.Parse (GUI.TextField (new Rect ( 160f, 300f, 40f, 25f), "" + Skill_repairCount));
		
		GUI.Label( new Rect( 320f, 300f, 150f, 25f ), "Armor k: " );
		Skill_defence_k = float.Parse (GUI.TextField (new Rect ( 460f, 300f, 40f, 25f), "" + Skill_defence_k.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture.NumberFormat );
		
		GUI.Label( new Rect( 620f, 300f, 150f, 25f ), "Damage k: " );
		Skill_damage_k = float.Parse (GUI.TextField (new Rect ( 760f, 300f, 40f, 25f), "" + Skill_damage_k.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture.NumberFormat );
		
		GUI.Label( new Rect( 20f, 330f, 150f, 25f ), "Множитель комбо: " );
		combo_mul = int.Parse (GUI.TextField (new Rect ( 160f, 330f, 40f, 25f), "" + combo_mul));
		
		GUI.Label( new Rect( 320f, 330f, 150f, 25f ), "Контрудар: " );
		damage_inc = int.Parse (GUI.TextField (new Rect ( 460f, 330f, 40f, 25f), "" + damage_inc));
		
		GUI.Label( new Rect( 520f, 330f, 150f, 25f ), "Мечелом: " );
		swordBrakeValue = int.Parse (GUI.TextField (new Rect ( 660f, 330f, 40f, 25f), "" + swordBrakeValue));
		
		if ( mx_health != t_mx_health )
		{
			mx_health =	t_mx_health;
			PlayerPrefs.SetInt( "mx_health", mx_health );
		}
		
		if ( GUI.Button( new Rect( 452, 400, 120, 25 ), "random battle" ) )
		{
			make_battle (pl [0], pl [1], true);
		}
		
        GUI.Label ((new Rect ( 20f, 430f, 800f, 50f)), b_res );
		
		if ( GUI.Button( new Rect( 590, 400, 120, 25 ), "statistics battles" ) )
		{
			make_stat_battle(pl[0], pl[1]);
		}
		iter_cnt = int.Parse (GUI.TextField (new Rect ( 720f, 400f, 40f, 25f), "" + iter_cnt));
		GUI.Label( new Rect( 620f, 430f, 80f, 25f ), "нижняя граница:" );
		low_pcnt = float.Parse (GUI.TextField (new Rect ( 720f, 430f, 30f, 25f), "" + low_pcnt.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture.NumberFormat);
		
		if ( GUI.Button( new Rect( 790, 400, 120, 25 ), "all card statistics" ) )
		{
			make_10stat_battle();
		}
		
		if ( GUI.Button( new Rect( 790, 430, 120, 25 ), "" +ccnt+"x"+ccnt+" card statistics" ) )
		{
			make_5x5stat_battle();
		}
		
		if ( GUI.Button( new Rect( 790, 460, 160, 25 ), "all combinations^2 statistics" ) )
		{
			make_25x25stat_battle();
		}
	}
    public void gui_menu_graph()
    {
    }
    public void gui_menu_simulate()
    {
    }
	
	// Use this for initialization
	void initialize()
	{
		ccnt = BaseSkill.SKILLS_COUNT;
		scnt = 3; // Count of cards for one player
		int max_pcnt = 100;
		
		RemoteLogger.initialize ();
		
		cardcs = new string[max_pcnt];
		int pcnt = (int)Mathf.Pow(ccnt,scnt);
		int p_i=0;
		for ( int i=0; i<pcnt; i++ )
		{
			int n=i;
			string card="";
			for ( int c=0; c<scnt; c++ )
			{
				// Writes i as a scnt-digit number in base ccnt, one letter per digit; with ccnt 4,
				// i = 6 gives "ABC".
				card = (char)('A'+n%ccnt) + card;
				n/=ccnt;
			}
			bool is_new=true;
			// Rejects strings that repeat a card, such as "AAB".
			for ( int c0=0; c0<scnt-1 && is_new; c0++ )
			{
				char x = card[c0];
				for ( int c1=c0+1; c1<scnt && is_new; c1++ )
					is_new = (x != card[c1]);
			}
			if ( is_new )
			{
				// Rejects reorderings of a set already stored: "ACB" matches all three letters of
				// "ABC". With ccnt 4 this keeps ABC, ABD, ACD and BCD.
				for ( int j=0; j<p_i && is_new; j++ )
				{
					int cc=0;
					string jstr = cardcs[j];
					for ( int c=0; c<scnt; c++ )
					{
						char x = card[c];
						for ( int c1=0; c1<scnt; c1++ )
						{
							if ( x == jstr[c1] )
							{
								cc++;
								break;
							}
						}
					}
					is_new = (cc != scnt);
				}
			}
			if ( is_new )
			{
				cardcs[p_i] = card;
				p_i++;
			}
		}
		// Resize cardcs array!
		string[] tcardcs = new string[p_i];
		for ( int j=0; j<p_i; j++ )
			tcardcs[j] = cardcs[j];
		cardcs = tcardcs;
		cnames = new string[]{"Щитолом", "Здоровяк", "Латник", "Казначей", "Мечник", "Комбо", "Контрудар", "Мечелом"};
	}
	
	public void make_battle(pl_param pl1, pl_param pl2, bool is_blog)
	{
	}

	public void make_stat_battle(pl_param pl1, pl_param pl2)
	{
		// The 999 and -999 starting values let the first battle set both the minimum and the
		// maximum.
		b_turns_mn = 999;
		b_turns_mx = -999;
		b_turns_md = 0;
		
		b_p1_hit_mn = 999;
		b_p1_hit_mx = -999;
		b_p1_hit_md = 0;
		
		b_p2_hit_mn = 999;
		b_p2_hit_mx = -999;
		b_p2_hit_md = 0;
		p1win_cnt=0;
		
		for ( int i=0; i<100; i++ )
			brecs[i]=0;
		
		for ( int j=0; j<iter_cnt; j++ )
		{
			// Reads the outcome back from the shared fields that this call sets.
			make_battle (pl1, pl2, false);
			
			if ( b_turns < b_turns_mn )
				b_turns_mn = b_turns;
			if ( b_turns > b_turns_mx )
				b_turns_mx = b_turns;
			b_turns_md += b_turns;
			
			if ( b_p1_hit < b_p1_hit_mn )
				b_p1_hit_mn = b_p1_hit;
			if ( b_p1_hit > b_p1_hit_mx )
				b_p1_hit_mx = b_p1_hit;
			b_p1_hit_md += b_p1_hit;
			
			if ( b_p2_hit < b_p2_hit_mn )
				b_p2_hit_mn = b_p2_hit;
			if ( b_p2_hit > b_p2_hit_mx )
				b_p2_hit_mx = b_p2_hit;
			b_p2_hit_md += b_p2_hit;
			
			if ( b_turns < 100 )
				brecs[b_turns]+=1;
			if ( p1_win ) p1win_cnt++;
		}
		
		// iter_cnt must be positive; 12345 total turns over 1000 battles gives a mean of 12.
		b_turns_md = b_turns_md / iter_cnt;
		b_p1_hit_md = b_p1_hit_md / iter_cnt;
		b_p2_hit_md = b_p2_hit_md / iter_cnt;
		is_brecs=true;
		
		// low_pcnt is a percentage of the batch, so 5 clears every bucket holding under 5% of the
		// battles.
		if ( low_pcnt > 0 )
		{
			for ( int i=0; i<100; i++ )
			{
				if ( brecs[i] < low_pcnt * iter_cnt / 100f ) brecs[i] = 0;
			}
			while (b_turns_mn < 100 && brecs[b_turns_mn] == 0) b_turns_mn++;
			while (b_turns_mx >= 100 || (b_turns_mx > 0 && brecs[b_turns_mx] == 0)) b_turns_mx--;
		}
		
		b_res = "Finish " + iter_cnt + " iterations. (min-mid-max) turns: " + b_turns_mn + " - " + b_turns_md + " - " + b_turns_mx;
		
		b_res += ";   p1wins:" + p1win_cnt;
	}

	public void make_10stat_battle()
	{
		string res="Cards (";
		for ( int i=0; i<ccnt; i++)
			res += (char)('A'+i)+": "+(BaseSkill.SkillsNames)(i+1)+", ";
		res += ")\n\n";
		
		string[][] rec;
		rec = new string[cardcs.Length+1][];
		
		pl_param tpl1 = new pl_param( "player 1" );
		pl_param tpl2 = new pl_param( "player 2" );
		// Pits every card set against an identical copy of itself, so each row measures a mirror
		// match.
		for ( int i=0; i<cardcs.Length; i++ )
		{
			string card = cardcs[i];
			tpl1.cards[0] = card[0];
			tpl1.cards[1] = card[1];
			tpl1.cards[2] = card[2];
			tpl2.cards[0] = card[0];
			tpl2.cards[1] = card[1];
			tpl2.cards[2] = card[2];
			make_stat_battle(tpl1, tpl2);
			res += ">"+(BaseSkill.SkillsNames)tpl1.card(0) + ", " + (BaseSkill.SkillsNames)tpl1.card(1) + ", " + (BaseSkill.SkillsNames)tpl1.card(2) + ": " + b_res + "\n";
			
			// Row layout: min, mean and max turns, then the card letters.
			rec[i] = new string[4];
			rec[i][0] = ""+b_turns_mn;
			rec[i][1] = ""+b_turns_md;
			rec[i][2] = ""+b_turns_mx;
			rec[i][3] = "" + tpl1.card(0)+tpl1.card(1)+tpl1.card(2);
		}
		
		RemoteLogger.w.SendTabledata( "battle_stats", 5,2,cardcs.Length,4, rec,  2);
		
		Debug.Log (res);
	}
	public void make_5x5stat_battle()
	{
		string res="Cards player1 wins (";
		res += ")\n\n";
		
		string[][] rec;
		// A ccnt by ccnt grid: the row is player one's card, the column is player two's card.
		rec = new string[ccnt][];
		for ( int i=0; i<ccnt; i++ )
			rec[i]=new string[ccnt];

		pl_param tpl1 = new pl_param( "player 1" );
		pl_param tpl2 = new pl_param( "player 2" );
		for ( int i1=0; i1<ccnt; i1++ )
		{
			for ( int j1=0; j1<ccnt; j1++ )
			{
				// Only the first slot is set; slots 1 and 2 keep whatever a new pl_param holds.
				tpl1.cards[0] = (char)('A' + i1);
				tpl2.cards[0] = (char)('A' + j1);
				make_stat_battle(tpl1, tpl2);
				res +=tpl1.cards[0]+":"+tpl2.cards[0]+"="+p1win_cnt+"    ";
				// Each cell is player one's wins out of iter_cnt battles.
				rec[i1][j1] = "" + p1win_cnt;
			}
			res +="\n";
		}
		
		RemoteLogger.w.SendTabledata( "stats_5x5", 2,2,ccnt,ccnt, rec );
		
		Debug.Log (res);
	}
	
	public void make_25x25stat_battle()
	{
		string res="Cards player1 wins (";
		res += ")\n\n";
		
		int n = cardcs.Length;
		string[][] rec;
		rec = new string[n][];
		for ( int i=0; i<n; i++ )
			rec[i]=new string[n];

		pl_param tpl1 = new pl_param( "player 1" );
		pl_param tpl2 = new pl_param( "player 2" );
		// This override gives both sides 15000 health for every pairing.
		tpl1.mx_health = 15000;
		tpl2.mx_health = 15000;
		// Runs n*n*iter_cnt battles inside one GUI call; 10 sets at 1000 iterations is 100,000
		// battles.
		for ( int i1=0; i1<n; i1++ )
		{
			for ( int j1=0; j1<n; j1++ )
			{
				string card1=cardcs[i1];
				string card2=cardcs[j1];
				tpl1.cards[0] = card1[0];
				tpl1.cards[1] = card1[1];
				tpl1.cards[2] = card1[2];
				tpl2.cards[0] = card2[0];
				tpl2.cards[1] = card2[1];
				tpl2.cards[2] = card2[2];
				make_stat_battle(tpl1, tpl2);
				// The text shows only the first card of each set, while rec keeps the full grid.
				res +=tpl1.cards[0]+":"+tpl2.cards[0]+"="+p1win_cnt+"    ";
				rec[i1][j1] = "" + p1win_cnt;
			}
			res +="\n";
		}
		
		RemoteLogger.w.SendTabledata( "stats_10x10", 2,2, n, n, rec, 2 );
		
		Debug.Log (res);
	}
	
	// Color functions
	public static string fnt_size(string sourceString, float fontSize)
	{
		// Builds a Unity rich-text size tag; the float is truncated, so 14.9 becomes size 14.
		return "<size="+((int)fontSize)+">" + sourceString + "</size>";
	}
	
	public static string fnt_color(string sourceString, Color fontColor)
	{
		// Each channel is scaled to 0-255 and truncated to two hex digits: 1.0 gives FF and 0.5
		// gives 7F. Alpha is not included.
		return "<color=#" + ((byte)(fontColor.r * 255f)).ToString("X2") + ((byte)(fontColor.g * 255f)).ToString("X2") + ((byte)(fontColor.b * 255f)).ToString("X2") + ">" + sourceString + "</color>";
	}
}
