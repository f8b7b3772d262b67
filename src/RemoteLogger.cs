/*
 * Collects Unity log messages into a fixed 40-entry buffer, URL-encodes each field and sends them
 * in batches as GET query strings to a web endpoint through WWW requests. HandleLog forwards to
 * MakeLog, which stores an entry and calls SendLog when the buffer fills or an error or exception
 * arrives. SendLog then splits the buffer into URLs of under about 2000 characters. State is
 * static and shared, so initialize must run before any log is handled, because it creates the
 * component and allocates the arrays. getTable can supply a table id, which SendLog appends once
 * is_table_preparing is cleared. SendTabledata separately sends a grid of strings in row chunks
 * through Application.OpenURL.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;

public class RemoteLogger : MonoBehaviour {
	// URL to logger
	public static string log_url = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";

	public static RemoteLogger w;

	// whether use this logger
	private static bool is_use_remotelog = true;
	private bool is_tracescript = true;

	//use google_table
	private static bool is_use_new_table;
	private static string tbl_id = "";			//テーブル作成完了した際に自動で入る
	public static string tbl_url = "";//url to logger
	public static bool is_table_preparing = false; //現在テーブルを作成中かどうかの判定

    /// <summary>
    /// Sequence number given to every MakeLog call, whether or not its entry is stored; it is sent
    /// as the pa field.
    /// </summary>
    public static int lcnt = 0;
    public static string[] logs;
    public static string[] logs_p;
    public static string[] logs_pa;
    public static string[] logs_pb;
    public static string[] logs_pc;
    public static string[] logs_pd;
    /// <summary>
    /// Number of buffered entries; only slots 0 to lg_n-1 of the logs_p arrays hold pending data.
    /// </summary>
    public static int lg_n = 0;
    public static float lg_timer = 0.0f;

	/// <summary>
	/// Does nothing when is_use_remotelog is false, leaving w and the buffers null. Each buffer has
	/// 40 slots, which caps how many entries MakeLog holds before it forces a send.
	/// </summary>
	public static void initialize() {
		if (is_use_remotelog) {
            w = new GameObject("RemoteLogger").AddComponent<RemoteLogger>();
            logs = new string[40];
            logs_p = new string[40];
            logs_pa = new string[40];
            logs_pb = new string[40];
            logs_pc = new string[40];
            logs_pd = new string[40];
            lg_n = 0;
            lg_timer = 0.0f;

            if(is_use_new_table) {
                is_table_preparing = true;
            }
            else {
                is_table_preparing = false;
            }

            lcnt=0;
        }
	}

    /// <summary>
    /// Coroutine that stores the response body as tbl_id. It clears is_table_preparing even after
    /// an error, so SendLog then appends whatever tbl_id holds.
    /// </summary>
    private IEnumerator getTable(string t_url) {
        WWW stringWWW = new WWW(t_url);
        yield return stringWWW;
        if (stringWWW.error == null)
        {
            tbl_id = stringWWW.text;
        }
        else
        {
            Debug.Log("stringWWW error: " + stringWWW.error);
        }
        stringWWW.Dispose();
        is_table_preparing = false;
    }

    /// <summary>
    /// Keeps digits, ASCII letters and lowercase Cyrillic as they are, turns spaces into '+' and
    /// percent-escapes everything else, so "a b!" becomes "a+b%21". Encoding stops once the output
    /// reaches 470 characters, and a marker with the input's full length is appended.
    /// </summary>
    public static string UrlEncode(string instring) {
        StringReader strRdr = new StringReader(instring);
        StringWriter strWtr = new StringWriter();
        int charValue = strRdr.Read();
        int strlen = 0;
        while (charValue != -1 && strlen < 470) {
            if (
                ((charValue >= 48) && (charValue <= 57)) // 0-9
                || ((charValue >= 0x0430) && (charValue <= 0x044F)) // а-я
                || ((charValue >= 65) && (charValue <= 90)) // A-Z
                || ((charValue >= 97) && (charValue <= 122)) // a-z
            ){
                strWtr.Write((char)charValue);
            }
            else if (charValue == 32) { // Space
                strWtr.Write("+");
            }
            else {
                // Characters up to 0xFF are escaped as %xx from their code value; higher values are
                // escaped byte by byte from their UTF-8 form.
                if (charValue > 0xFF) {
                    string chr = ((char)charValue).ToString();
                    // A surrogate pair is joined before UTF-8 encoding so that the escape covers
                    // the whole code point.
                    if (char.IsHighSurrogate((char)charValue) && strRdr.Peek() != -1 && char.IsLowSurrogate((char)strRdr.Peek())) {
                        chr += (char)strRdr.Read();
                    }
                    foreach (byte b in System.Text.Encoding.UTF8.GetBytes(chr)) {
                        strWtr.Write("%{0:x2}", b);
                    }
                }
                else {
                    strWtr.Write("%{0:x2}", charValue);
                }
            }
            charValue = strRdr.Read();
            strlen=strWtr.ToString().Length;
        }
        string outstring=strWtr.ToString();
        if(strlen >= 470){
            outstring += "....."+"["+instring.Length+"chrs]";
        }
        return outstring;
    }

    /// <summary>
    /// Flattens a stack trace onto one line: each newline becomes " &lt; ", and from each " (at"
    /// part only the text from ':' up to ')' is kept. For "Foo.Bar () (at Assets/X.cs:12)\n" the
    /// result is "Foo.Bar ():12 &lt; ".
    /// </summary>
    private static string StackReformat(string stk){
        string ostk=string.Empty;
        bool stayflag=false;
        for(int i=0;i<stk.Length;i++){
            if(stk[i] == '\n') {
                ostk+=" < ";
            }
            else {
                if (stayflag) {
                    if(stk[i]==':'){
                        while(stk[i] != ')'){
                            ostk+=stk[i];
                            i++;
                        }
                        // i now points at ')', which the for loop's increment skips.
                        stayflag=false;
                    }
                }
                else {
                    if(stk[i]==' ' && stk[i+1]=='(' && stk[i+2]=='a' && stk[i+3]=='t'){
                        stayflag=true;
                    }
                    else {
                        ostk+=stk[i];
                    }
                }
            }
        }
        return ostk;
    }
	
	/// <summary>
	/// An entry is stored only while the buffer has room, but lcnt advances on every call.
	/// </summary>
	void MakeLog(string logString, string stackTrace, LogType type) {
        if (lg_n < logs.Length) {
            //set
            logs_p[lg_n]=UrlEncode(type.ToString());
            logs_pa[lg_n]=""+lcnt;
            logs_pb[lg_n]=UrlEncode(logString);
            logs_pc[lg_n]=(is_tracescript)?UrlEncode(StackReformat(stackTrace)):"";

            // lg_timer is set to 1.0 when the first entry of a batch is stored; SendLog resets it
            // to 0.
            if(lg_n == 0){
                lg_timer = 1.0f;
            }
            lg_n++;
            if(lg_n == logs.Length || type==LogType.Error || type==LogType.Exception) {
                //send immediately
                SendLog();
            }
        }
        lcnt++;
    }

    /// <summary>
    /// Sends all rows in a single URL by using vl_dy as the chunk size.
    /// </summary>
    public void SendTabledata(string table, int vl_x, int vl_y, int vl_dx,int vl_dy, string[][] darray){
        SendTabledata(table, vl_x, vl_y, vl_dx, vl_dy, darray, vl_dy);
    }

    /// <summary>
    /// darray is indexed [column][row]. Rows go out in chunks of slc_y, one URL each, with vl_x
    /// shifted by the chunk offset and cell keys numbered from 0 within the chunk. For example,
    /// vl_dy=5 and slc_y=2 give three URLs starting at vl_x, vl_x+2 and vl_x+4. The vl_dy field
    /// always carries slc_y, even for a shorter last chunk.
    /// </summary>
    public void SendTabledata(string table, int vl_x, int vl_y, int vl_dx,int vl_dy, string[][] darray, int slc_y) {
        string finalstring;
        string val;
        int k=0;
        int ns=0;
        do {
            int ni=0;
            finalstring = log_url + "?snm=" + table;
            finalstring += "&vl_x=" + (vl_x+ns*slc_y) + "&vl_y=" + vl_y + "&vl_dx=" + vl_dx + "&vl_dy=" + slc_y;
            do {
                for(int i=0; i<vl_dx; i++) {
                    val=darray[i][k];
                    if (val==null) {
                        val = "";
                    }
                    finalstring+="&vx"+i+"y"+(k-ns*slc_y)+"="+WWW.EscapeURL(val);
                }
                k++;
                ni++;
            } while(ni < slc_y && k < vl_dy);
            Application.OpenURL(finalstring);
            Debug.Log(""+ns+": "+finalstring);
            ns++;
        } while (k<vl_dy);
    }

    void SendLog() {
        if (lg_n > 0) {
            string subuf="";
            int subsize=0;
            int nextsize=0;
            int cp=0;
            // Adds entries while the current URL length plus the next entry's length stays under
            // 2000. The first entry is always added, so each call sends at least one.
            while(cp<lg_n && subsize+nextsize < 2000){//these pool length.
                subuf+="&p"+cp+"="+logs_p[cp];
                subuf+="&pa"+cp+"="+logs_pa[cp];
                subuf+="&pb"+cp+"="+logs_pb[cp];
                subuf+="&pc"+cp+"="+logs_pc[cp];
                cp++;
                subsize=(log_url + "?scnt=" + cp + "" + subuf).Length;
                nextsize=(cp<lg_n)?("&p"+cp+"="+logs_p[cp]+"&pa"+cp+"="+logs_pa[cp]+"&pb"+cp+"="+logs_pb[cp]+"&pc"+cp+"="+logs_pc[cp]).Length:0;
            }

            subuf=log_url + "?scnt=" + cp + "" + subuf;

            // The table id is left out while a table is still being prepared.
            if(is_use_new_table && !is_table_preparing) {
                subuf+="&snm="+tbl_id;
            }

            WWW req = new WWW(subuf);

            StartCoroutine(WaitForRequest(req));
            
            // Unsent entries are shifted to the front and the method recurses, so one call ends
            // with the whole buffer sent and lg_n at 0.
            if(cp < lg_n){
                for(int l=0; l<lg_n-cp; l++) {
                    logs[l] = logs[cp+l];
                    logs_p[l] = logs_p[cp+l];
                    logs_pa[l] = logs_pa[cp+l];
                    logs_pb[l] = logs_pb[cp+l];
                    logs_pc[l] = logs_pc[cp+l];
                    logs_pd[l] = logs_pd[cp+l];
                }
                lg_n-=cp;
                SendLog();
            }
            else {
                lg_n = 0;
            }
            lg_timer = 0.0f;
        }
    }

    /// <summary>
    /// Waits for the request to finish, then logs its response body or its error.
    /// </summary>
    IEnumerator WaitForRequest(WWW www) {
        Debug.Log("Send: "+www);
        yield return www;
        if (www.error == null) {
            Debug.Log(www.text);
        }else {
            Debug.Log(www.error);
        }
    }

	void HandleLog(string logString, string stackTrace, LogType type) {
		MakeLog(logString, stackTrace, type);
	}
}
