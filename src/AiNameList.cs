/*
 * Picks a display name for an AI-controlled player at random from one of two fixed string tables,
 * one for each method. Each call is independent, draws from UnityEngine's shared random generator,
 * and keeps no state between calls. The result is affected by anything else in the game that
 * consumes or seeds that generator.
 */
using UnityEngine;

/// <summary>
/// Holds only static data and methods, so callers use the class name and never need an instance.
/// </summary>
public class AiNameList {

	/// <summary>
	/// Entries are returned exactly as written, including any trailing spaces or mixed case. The
	/// array must stay non-empty, or the lookup in GetRandomFemaleName throws.
	/// </summary>
	static string[] femaleNames = {"Oi","Lina","Ff","Katie","Tina","Lol","HHH","Taemi","NateB","Leelon","Lynnie","Koko","Lovely","Ev","Gladnika","Kendra","Stella","Marissa","Maddie","Whila","Helma","Jamie","Kelle","Lolazz","Safe","Lucineya","LB Wren","Lisette","Rahil","Ko","Shawna","Jasmin","HAA","Andnia","Amber","Andaluci","MaryLee ","Gati","Gg","Killa","Rosa","Pam","Aalia","Chiara","Jessi","Hana","Tiffany","Janet","Alyssa","Melodyy","Mendi","Takia","May","Kathy","Sacha","Elizabe","Brionna ","Olly","Annie ma","Terry","Pixie_4","Lauren","Jules","Teresa","Kara","Gina","Juli","TaKia","Kio","Lauraaa","Gamma","Maya","Alexi","Lora","Toutou","Jacques","VALE","Seba","Nate","Rainbowj","Kkk","Mks","Ro","Anguscha","Vic","d1x","Nasya","Watte" };
	/// <summary>
	/// A name that appears more than once here is picked proportionally more often, because each
	/// array slot has equal odds. The same non-empty rule applies as for femaleNames.
	/// </summary>
	static string[] maleNames = {"Soldier","Daniel","Jack","Jay","Mike","Jon","Motor t","GM","Dave","Aj","Mel","Joel","Andy","Luca","Gaha","Ricky","Max","Ben","Matty","Ozgur","Anton","Gatos","Snow","Ale","Erik","Chris","IMC","Loen","Richi","R5","Simplx","Louie","Legend","Lust","Vova","Pater","Two","Raphi","Bigfish","CHIKIZ","Neo","Luisitoo","Mai Lan","James","Jacthe","Patrick","Joerg","Mamabear","Di","KaaN","Zues","Marcel","Donjuan","Kris","Dumdidum","Yfghy","Audi","Nickdjla","Tody","Em","Hhhh","Kkkuut","Satan","Bully","megajunk","Tommytwn","BigAl","Ahmet","Prof Poo","Orion","Min Ji","Yosef","Giusy","SkepticG","Fredx","Harold T","Otto Rik","Loupams","Megamatr","Jamil","Havok","Brian","Khalil","Olte","Mohamed","Hohbra","Alba","Miguel","Cloud","NATHAN","Nicki","Chrisfer","Ivar God","Fudge","Greg","Truong","Nezumi","Jojo","Haya","Ab","Alan","Ak","Gazzatra","Neel","Derek","Morgan","Rty","Michael","Cloudar","MrsPlum","Hello","Elliot","Zflo","Kgkg","Bj","Saverio","Dubeshi","Shosha","Msthang","Shadow","Champ","Bobo","Yuan","Jake","Martin","Ted","Boysters","Hammood","Teo","Angy","Chang","Charles","Leo","DrAlaed","HOrobOD","Gggg","Mr Plum","Lee","Will","Gigs","Hakan","Abraham","Gato","Spaz","Nomo","Abhis","Spax","PLA7IN","jon","me","Bebo","Putsch","yoon","Anthony","Beboi","Gueretty","Gary","Butugly","Roodriy","Arish","Nivi","Supri","AMC Game","Varnholt","Ddd","Afam","Bran","Gingi","HN","Gl","Brad","Manuel","Piero","Dennis","Ahja","Kevin","Danny","Yoloswag","Javed","Hm","Ste","Map","Game","Awesomen","Habba","Penis","Pudding","Sander","Ciao","Rickkert","Tretre","Lucky","Bezzy","Giertje","Vanipuh","Alkan","Bigdaddy","Penisfot","AP","Gullu","Bobby su","Azul","Hollow","Jo","casrich","is","Tommy","Joao","Ihsan","Jpal","Jv","Je boy s","Ali GM","FigMan","FLY PCH","PRO_SEXY","The same","Fujan","Aambass","Matt","Hjjj","Rockman","Scotty","SpotX","Docteur ","Saso","Coleman","Isaac","Bjork","Tj","Dan","Laszlo","Semih","TY","Stefano","Zorb96","Mrs Plu","Nour","Moses","Morimori","Wyo","Mom","Nassir ","Toto","Victor","Bobby","Cody","Your mum","Makoy","Marins","M7mad","FleEht","Salvo","Giovanni","Mikes ga","Nando","Cisco","Smittien","Lupe","Haha","Gun","Spinner","Wing","namnam","Gfygt","Dim","AxON","Bellows","Shark","Hercules","Dick Mas","Rocco","Hipuli","Rafchy ","Butthole","Krissh","Alpo","Robert","TK","Rick","Yener","Byron","Sm","Peter","Ssac","CIA","Logan","Jdjf","Shaun","Ssac","Teeedott","Jgh","Felux","Fitzi ","Tuan Le","Ch 5GS","Scott","Stoyko","Rc","David","rpdlazld","Raphael","Weezy","Erkan","Sumsi","Seg","Nikson","Michael","Seb","korean","Kuong","Kjd","Caio","Kilgharr","Miko","Djole","Tanner","Cain","Siang","Luke","Tinivb","Blakely","Richard","Huu","No Name","BuK lau","Brooke","MEOW","Aik","River","boldboss","ZALMAN","Acme","passing","Chooga","Jedirevan","Pip_Q","Tashkent","NORTHIII","Mr.Nick","Cr1stal","costya","Drunya","IceRain","I Tvoy","kom555","Zadok","Alexey","Andrew","NFPOK","GROMKI","Hond1k","Vetrov","Demon","ccenzz","Mike","Voodoo","Virus","AlexGor","Carson"};

	/// <summary>
	/// Returns a uniformly chosen entry from femaleNames.
	/// </summary>
	public static string GetRandomFemaleName(){

		// The integer overload of Random.Range excludes its upper bound, so r stays a valid index.
		// With 3 entries it yields 0, 1 or 2. With 0 entries it yields 0, and the next line then
		// indexes out of range.
		int r = Random.Range(0,femaleNames.Length);
		return femaleNames[r];

	}
	
	/// <summary>
	/// Returns a uniformly chosen entry from maleNames.
	/// </summary>
	public static string GetRandomMaleName(){
		// Same exclusive upper bound as in GetRandomFemaleName. For a 10-entry array r falls in 0
		// to 9, never 10.
		int r = Random.Range(0,maleNames.Length);
		return maleNames[r];
		
	}

}
