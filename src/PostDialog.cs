/*
 * Publishes an achievement or reward post to the social network the player logged in with.
 * MakePost shows a wait layer and routes by the stored login type to the VK, OK or Facebook
 * method. VK and OK turn the social object id into an image path through PictureByOgID, while
 * Facebook passes only the id. Each exit calls FinishPost, which runs and clears the one-shot
 * action_published, and then hides the wait layer. When no Facebook session exists, the Facebook
 * path parks a retry in the static postAfterLogin and starts a login; invoking that delegate later
 * either repeats the post or closes it out.
 */
using System;
using UnityEngine;

public class PostDialog
{
    /// <summary>
    /// Holds at most one deferred Facebook post, set only when PostOpenGraphObjectOnFB finds no
    /// session. Invoking it with true calls PostOpenGraphObjectOnFB again with the stored id, text
    /// and callback. Invoking it with false runs FinishPost and the callback, then hides the wait
    /// layer, without sharing.
    /// </summary>
    public static Action<bool> postAfterLogin;
    /// <summary>
    /// One-shot hook run by FinishPost at the end of every posting path, whether or not anything
    /// was shared. FinishPost clears it after running it, so it must be set before MakePost to be
    /// seen for that post.
    /// </summary>
    public static Action action_published = null;
    static string desc_text = string.Empty;
    /// <summary>
    /// Index 0 and 1 hold placeholder ids; the others match title entries in PictureByOgID.
    /// </summary>
    public static string[] title_ogids = new string[] { "0", "1", "1105367159477214", "942890915743074", "649341508500034", "886137841442304", "1595325500708386", "814363728643909", "703558316433450", "440524026108987", "926462517432714", "1496365397326265" };

    /// <summary>
    /// Maps a social object id to an image path; unknown ids give "none.png". Entries ending in
    /// lang pick the Russian or English picture.
    /// </summary>
    static string PictureByOgID(string ogID)
    {
        string result = "none";
        // Any language but Russian uses the English image.
        string lang = Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian ? "ru" : "en";
        // Each case is an exact, case-sensitive string match, and several ids share one image. For
        // a Russian player, id 1105367159477214 gives svs/fb_achievements/titles/1_yeoman_ru.png,
        // and in any other language it gives the same path ending in _en.png.
        switch (ogID)
        {
            // Monster achievement paths carry no language suffix, so every language gets the same
            // picture.
            case "1611282232491588": result = "svs/fb_achievements/monsters/6_stone"; break;
            case "1619575511609891": result = "svs/fb_achievements/monsters/5_lizard"; break;
            case "827261343989567": result = "svs/fb_achievements/monsters/4_anubis"; break;
            case "365208280339884": result = "svs/fb_achievements/monsters/3_skeleton"; break;
            case "459131460920798": result = "svs/fb_achievements/monsters/2_orc"; break;
            case "1565224240407788": result = "svs/fb_achievements/monsters/1_minotaur"; break;
            // Seven different ids all resolve to the same random-reward image.
            case "1392009081123663": result = "svs/fb_achievements/rnd/rnd"; break;
            case "1419300491711383": result = "svs/fb_achievements/rnd/rnd"; break;
            case "1630813623816931": result = "svs/fb_achievements/rnd/rnd"; break;
            case "1565888756773144": result = "svs/fb_achievements/rnd/rnd"; break;
            case "1581892998694822": result = "svs/fb_achievements/rnd/rnd"; break;
            case "1575551182715949": result = "svs/fb_achievements/rnd/rnd"; break;
            case "1655733711321931": result = "svs/fb_achievements/rnd/rnd"; break;
            // Tournament achievement images append the two-letter language code before the
            // extension is added at the end.
            case "1586988631586681": result = "svs/fb_achievements/trnm/rage_" + lang; break;
            case "949525898431454": result = "svs/fb_achievements/trnm/power_" + lang; break;
            case "380547468799030": result = "svs/fb_achievements/trnm/courage_" + lang; break;
            case "443524175824701": result = "svs/fb_achievements/trnm/honor_" + lang; break;
            case "1381220405540200": result = "svs/fb_achievements/trnm/fame_" + lang; break;
            // These seven title ids are entries 2 to 8 of title_ogids, listed here in the reverse
            // of the array's order.
            case "703558316433450": result = "svs/fb_achievements/titles/7_viscount_" + lang; break;
            case "814363728643909": result = "svs/fb_achievements/titles/6_baron_" + lang; break;
            case "1595325500708386": result = "svs/fb_achievements/titles/5_baronet_" + lang; break;
            case "886137841442304": result = "svs/fb_achievements/titles/4_knight_" + lang; break;
            case "649341508500034": result = "svs/fb_achievements/titles/3_h_knight_" + lang; break;
            case "942890915743074": result = "svs/fb_achievements/titles/2_esquire_" + lang; break;
            case "1105367159477214": result = "svs/fb_achievements/titles/1_yeoman_" + lang; break;
            // Achievement pictures come in levels 1 to 3 that share a base name and differ only in
            // the numeric suffix. None of them depend on the language.
            case "813347372094019": result = "svs/fb_achievements/imgs/friendly_3"; break;
            case "1572950922973832": result = "svs/fb_achievements/imgs/friendly_2"; break;
            case "564008383739553": result = "svs/fb_achievements/imgs/friendly_1"; break;
            case "597268427075722": result = "svs/fb_achievements/imgs/pedant_3"; break;
            case "357480897769649": result = "svs/fb_achievements/imgs/pedant_2"; break;
            case "368297906686843": result = "svs/fb_achievements/imgs/pedant_1"; break;
            case "344074129132294": result = "svs/fb_achievements/imgs/lightning_3"; break;
            case "801829079897173": result = "svs/fb_achievements/imgs/lightning_2"; break;
            case "667153390061497": result = "svs/fb_achievements/imgs/lightning_1"; break;
            case "449434531873110": result = "svs/fb_achievements/imgs/hothead_3"; break;
            case "534553610015710": result = "svs/fb_achievements/imgs/hothead_2"; break;
            case "782917515117944": result = "svs/fb_achievements/imgs/hothead_1"; break;
            case "1558290691109684": result = "svs/fb_achievements/imgs/invulnerable_3"; break;
            case "1428997867393063": result = "svs/fb_achievements/imgs/invulnerable_2"; break;
            case "1572833276293848": result = "svs/fb_achievements/imgs/invulnerable_1"; break;
            case "944469565585448": result = "svs/fb_achievements/imgs/clodhopper_3"; break;
            case "615459118554334": result = "svs/fb_achievements/imgs/clodhopper_2"; break;
            case "1414428875526296": result = "svs/fb_achievements/imgs/clodhopper_1"; break;
            case "1423224534638734": result = "svs/fb_achievements/imgs/blacksmith_3"; break;
            case "1420085618287333": result = "svs/fb_achievements/imgs/blacksmith_2"; break;
            case "1600844936812332": result = "svs/fb_achievements/imgs/blacksmith_1"; break;
            case "656236371169445": result = "svs/fb_achievements/imgs/executioner_3"; break;
            case "1594846387422115": result = "svs/fb_achievements/imgs/executioner_2"; break;
            case "1548130838800720": result = "svs/fb_achievements/imgs/executioner_1"; break;
            case "1566311623607243": result = "svs/fb_achievements/imgs/warrior_3"; break;
            case "791802347568952": result = "svs/fb_achievements/imgs/warrior_2"; break;
            case "548316845309229": result = "svs/fb_achievements/imgs/warrior_1"; break;
            case "1450508385239425": result = "svs/fb_achievements/imgs/champion_3"; break;
            case "1029214207108139": result = "svs/fb_achievements/imgs/champion_2"; break;
            case "674139956044844": result = "svs/fb_achievements/imgs/champion_1"; break;
            case "1551984551734464": result = "svs/fb_achievements/imgs/crushing_3"; break;
            case "1576698662609441": result = "svs/fb_achievements/imgs/crushing_2"; break;
            case "1421396141492869": result = "svs/fb_achievements/imgs/crushing_1"; break;
            case "840937335972223": result = "svs/fb_achievements/imgs/invincible_3"; break;
            case "788492321240743": result = "svs/fb_achievements/imgs/invincible_2"; break;
            case "1539387692993231": result = "svs/fb_achievements/imgs/invincible_1"; break;
            case "1559275331028080": result = "svs/fb_achievements/imgs/victorious_3"; break;
            case "1547088168890723": result = "svs/fb_achievements/imgs/victorious_2"; break;
            case "796403770452656": result = "svs/fb_achievements/imgs/victorious_1"; break;
            // Knight post pictures sit under a separate posts folder and use no language suffix.
            case "1644442259140650": result = "svs/posts/fb/knights/knight_00_0_blue"; break;
            case "160345130984262": result = "svs/posts/fb/knights/knight_01_0_yellow"; break;
            case "910157255728765": result = "svs/posts/fb/knights/knight_02_0_green"; break;
            case "828120023971429": result = "svs/posts/fb/knights/knight_02_1_coral"; break;
            case "1642830405958198": result = "svs/posts/fb/knights/knight_03_0_ultramarine"; break;
            case "1534535293503654": result = "svs/posts/fb/knights/knight_03_1_ruby"; break;
            case "126066094420414": result = "svs/posts/fb/knights/knight_03_2_bronze"; break;
            case "410750862461058": result = "svs/posts/fb/knights/knight_04_0_terracotta"; break;
            case "195923320742365": result = "svs/posts/fb/knights/knight_04_1_red"; break;
            case "1642001802741098": result = "svs/posts/fb/knights/knight_04_2_gray"; break;
            case "1501721833461315": result = "svs/posts/fb/knights/knight_05_0_brown"; break;
            case "1034436553262685": result = "svs/posts/fb/knights/knight_05_1_sand"; break;
            case "1722671394618775": result = "svs/posts/fb/knights/knight_05_2_opal"; break;
            case "498147600362804": result = "svs/posts/fb/knights/knight_05_3_coba"; break;
            case "1524846904498336": result = "svs/posts/fb/knights/knight_06_0_carmine"; break;
            case "1072184946145678": result = "svs/posts/fb/knights/knight_06_1_swamp"; break;
            case "1514739025485323": result = "svs/posts/fb/knights/knight_06_2_cornflower"; break;
            case "1709303252634123": result = "svs/posts/fb/knights/knight_06_3_orange"; break;
            case "410760539115021": result = "svs/posts/fb/knights/knight_07_0_graphite"; break;
            case "1517622345217092": result = "svs/posts/fb/knights/knight_07_1_plum"; break;
            case "467134003471333": result = "svs/posts/fb/knights/knight_07_2_black"; break;
            case "1097054230307556": result = "svs/posts/fb/knights/knight_07_3_pistachio"; break;
            case "1496870187307842": result = "svs/posts/fb/knights/knight_08_0_cherry"; break;
            case "212158595781781": result = "svs/posts/fb/knights/knight_08_1_chestnut"; break;
            case "1533981856891907": result = "svs/posts/fb/knights/knight_08_2_cyan"; break;
            case "934291499959213": result = "svs/posts/fb/knights/knight_08_3_emerald"; break;
            case "533972283424510": result = "svs/posts/fb/knights/knight_09_0_heavenly"; break;
            case "1695122827386565": result = "svs/posts/fb/knights/knight_09_1_gold"; break;
            case "1491874504441081": result = "svs/posts/fb/knights/knight_09_2_purple"; break;
            case "1919367838288487": result = "svs/posts/fb/knights/knight_09_3_taupe"; break;
            case "619902664815419": result = "svs/posts/fb/knights/knight_10_0_vinous"; break;
            case "1688973341326040": result = "svs/posts/fb/knights/knight_10_1_white"; break;
            case "979244478802340": result = "svs/posts/fb/knights/knight_10_2_indigo"; break;
            // Monster post pictures, also the same for every language.
            case "1512692912356398": result = "svs/posts/fb/monstr/00_0_pinewood"; break;
            case "912856888791542": result = "svs/posts/fb/monstr/01_0_birchwood"; break;
            case "772903762819423": result = "svs/posts/fb/monstr/01_1_oakwood"; break;
            case "1185392684821801": result = "svs/posts/fb/monstr/02_0_rufous"; break;
            case "974530635922572": result = "svs/posts/fb/monstr/02_1_black"; break;
            case "1491527974508589": result = "svs/posts/fb/monstr/02_2_white"; break;
            case "562027157279436": result = "svs/posts/fb/monstr/03_0_red"; break;
            case "103358826695458": result = "svs/posts/fb/monstr/03_1_black"; break;
            case "482698478568351": result = "svs/posts/fb/monstr/03_2_green"; break;
            case "185352418470593": result = "svs/posts/fb/monstr/04_0_gray"; break;
            case "1702953746605939": result = "svs/posts/fb/monstr/04_1_black"; break;
            case "1647866325480371": result = "svs/posts/fb/monstr/04_2_gold"; break;
            case "482770278560810": result = "svs/posts/fb/monstr/05_0_blue"; break;
            case "1498024947192645": result = "svs/posts/fb/monstr/05_1_green"; break;
            case "475489662655660": result = "svs/posts/fb/monstr/05_2_red"; break;
            case "920335284717496": result = "svs/posts/fb/monstr/06_0_gray"; break;
            case "168985640116438": result = "svs/posts/fb/monstr/06_1_black"; break;
            case "1705155689703841": result = "svs/posts/fb/monstr/06_2_gold"; break;
            case "866496806778991": result = "svs/posts/fb/monstr/07_0_stone"; break;
            case "187870278217705": result = "svs/posts/fb/monstr/07_1_marble"; break;
            case "1699239950310373": result = "svs/posts/fb/monstr/07_2_granite"; break;
            case "1520893824898781": result = "svs/posts/fb/monstr/08_0_gray"; break;
            case "457852144418302": result = "svs/posts/fb/monstr/08_1_black"; break;
            case "433762560158543": result = "svs/posts/fb/monstr/08_2_gold"; break;
            case "1011139552277664": result = "svs/posts/fb/monstr/09_0_gold"; break;
            case "1188859867796647": result = "svs/posts/fb/monstr/09_1_black"; break;
            case "494284637411261": result = "svs/posts/fb/monstr/09_2_red"; break;
            case "1679255085624334": result = "svs/posts/fb/monstr/10_0_red"; break;
            case "1513593205624136": result = "svs/posts/fb/monstr/10_1_black"; break;
            // Tournament post pictures depend on the language, like the tournament achievements
            // above.
            case "1724861377735124": result = "svs/posts/fb/trnm/03_0_valor_" + lang; break;
            case "1644320035824041": result = "svs/posts/fb/trnm/04_0_fame_" + lang; break;
            case "1570318439879370": result = "svs/posts/fb/trnm/05_0_honor_" + lang; break;
            case "777622149014456": result = "svs/posts/fb/trnm/06_0_courage_" + lang; break;
            case "1699659626920159": result = "svs/posts/fb/trnm/06_1_power_" + lang; break;
            case "495912607245255": result = "svs/posts/fb/trnm/07_0_rage_" + lang; break;
            case "1636622553255264": result = "svs/posts/fb/trnm/07_1_bravery_" + lang; break;
            case "764730903631916": result = "svs/posts/fb/trnm/08_0_heroes_" + lang; break;
            case "982763638451068": result = "svs/posts/fb/trnm/08_1_titans_" + lang; break;
            case "1636248199971253": result = "svs/posts/fb/trnm/09_0_masters_" + lang; break;
            case "320743051383099": result = "svs/posts/fb/trnm/09_1_winners_" + lang; break;
            case "200777020255013": result = "svs/posts/fb/trnm/10_0_cunning_" + lang; break;
            // The last two title_ogids entries map here, under the posts folder rather than
            // fb_achievements.
            case "926462517432714": result = "svs/posts/fb/titles/9_marquis_" + lang; break;
            case "1496365397326265": result = "svs/posts/fb/titles/10_landgraf_" + lang; break;
        }
        // Every case stores its path without an extension, so all returned paths end in .png, the
        // fallback included.
        return result + ".png";
    }

    /// <summary>
    /// Shows a wait layer that each posting path hides when it finishes. Any login type other than
    /// VK or OK posts through Facebook.
    /// </summary>
    public static void MakePost(string ogId, string title, Action callback = null)
    {
        // callback is handed only to the Facebook path. The VK and OK methods take no callback, so
        // it never runs for those logins.
        Debug.Log("Making Post");
        // Shown before the branch because every path ends with HideIfExist. When the Facebook path
        // has to wait for a login, the layer stays up until postAfterLogin is invoked.
        BaseLayer.Show<WaitAsyncOperationLayer>();

        // title is used only for VK and OK; the Facebook path sends an empty string.
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByVK)
            PostAchievementOnVK(ogId, title);
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK)
            PostOkMediaTopic(ogId, title);
        else if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByFacebook)
            PostOpenGraphObjectOnFB(ogId, string.Empty, callback);
        else
            PostOpenGraphObjectOnFB(ogId, string.Empty, callback);

    }

    /// <summary>
    /// Records the post first, then posts directly if logged in, or stores a retry in
    /// postAfterLogin and starts a login.
    /// </summary>
    public static void PostOpenGraphObjectOnFB(string ogId, string str = "", Action callback = null)
    {
        Debug.Log("Try post on FB with ogId:" + ogId);

        // Runs before the login and permission checks, so it repeats on every attempt. That
        // includes the retry through postAfterLogin, which re-enters this method with the same
        // arguments.
        FacebookDelayedLogic.SetPost(ogId, str);

        // The logged-in branch shares now or after a permission prompt. The other branch produces
        // no result until postAfterLogin is invoked.
        if (LoginManager.isFacebookLogined)
        {
            // Posting needs publish_actions; without it the permission is requested once and
            // checked again.
            FacebookComponent.CheckGrantedPermission("publish_actions", delegate(bool isGranted)
            {
                if (isGranted)
                {
                    // The same share call appears again in the branch that follows a permission
                    // request, so any change to its arguments must be made in both places.
                    FacebookComponent.ShareCustomStory("https://graph.facebook.com/me/YOUR_APP_NAMESPACE:get", "achievement", ogId, str, null, true);
                    // Called whether or not the story was shared, so the wait layer always closes.
                    FinishPost();
                    // Runs after FinishPost, so action_published has already fired and been
                    // cleared by the time the callback sees the outcome.
                    if (callback != null) callback();
                    WaitAsyncOperationLayer.HideIfExist();
                }
                else
                {
                    // The permission is requested only once. A refused or failed request is not
                    // repeated, and the post is closed without sharing.
                    FacebookComponent.RequestNewPermissions(new string[] { "publish_actions" }, delegate (FacebookComponent.TransactionResult result)
                    {
                        // Any result other than Success goes to the else branch, which runs the
                        // same closing steps without sharing.
                        if (result == FacebookComponent.TransactionResult.Success)
                        {
                            // Checked again because only a grant of publish_actions allows the
                            // share below. A successful request alone does not decide that.
                            FacebookComponent.CheckGrantedPermission("publish_actions", delegate (bool isGranted1)
                            {
                                if (isGranted1)
                                    FacebookComponent.ShareCustomStory("https://graph.facebook.com/me/YOUR_APP_NAMESPACE:get", "achievement", ogId, str, null, true);

                                // Finishes even when the permission is still missing after the
                                // request, so the user is not left waiting.
                                FinishPost();
                                if (callback != null) callback();
                                WaitAsyncOperationLayer.HideIfExist();
                            });
                        }
                        else
                        {
                            // Same closing order as every other exit: FinishPost, then the
                            // callback, then hiding the wait layer.
                            FinishPost();
                            if (callback != null) callback();
                            WaitAsyncOperationLayer.HideIfExist();
                        }
                    });
                }
            });
        }
        else
        {
            // Holds one pending post; a later call replaces it. The login handler decides whether
            // to post.
            postAfterLogin = delegate(bool isNeedPost)
            {
                // With false, the flow ends without sharing, but action_published and the callback
                // still run and the wait layer is hidden.
                if (isNeedPost)
                {
                    Debug.Log("Making FB Post After Login");
                    // Recurses with the same arguments; now that the login succeeded, this takes
                    // the logged-in branch.
                    PostOpenGraphObjectOnFB(ogId, str, callback);
                }
                else
                {
                    FinishPost();
                    if (callback != null) callback();
                    WaitAsyncOperationLayer.HideIfExist();
                }
            };
            // Asks for publish_actions as part of the login itself. The retry still checks the
            // permission before sharing, so a login without it falls into the request branch.
            FacebookLogic.FacebookLogin(new string[] { "publish_actions" });
        }
    }

    /// <summary>
    /// When VK is not logged in, the post is finished and the wait layer is hidden.
    /// </summary>
    public static void PostAchievementOnVK(string ogId, string str)
    {
        // Only the VK session is checked here. No login is started when it is missing, unlike the
        // Facebook path.
        if (LoginManager.isVKLogined)
        {
            // Turns escaped "\\n" sequences into spaces, then appends one real newline.
            str = str.Replace("\\n", " ") + "\n";
            // The image path comes from PictureByOgID and the link is fixed, so an unknown id
            // still posts, with none.png. The wait layer stays up until the result delegate runs,
            // whatever the result. For example, the text Level up\\nnow is sent as Level up now
            // followed by a newline.
            VKComponent.PostToWall(string.Empty, str, PictureByOgID(ogId), "http://vk.com/appYOUR_VK_APP_ID", delegate(VKComponent.TransactionResult result)
            {
                Debug.Log("VK Post To Wall result: " + result);
                FinishPost();
                WaitAsyncOperationLayer.HideIfExist();
            });
            // Logged right after the request is handed to VKComponent and before the result
            // arrives, so it does not show whether the post succeeded. desc_text is never assigned
            // in this class, so it logs as empty.
            Debug.Log("VK Post(" + ogId + "): " + desc_text + ", " + PictureByOgID(ogId));
        }
        else
        {
            Debug.LogWarning("Call vk post, but vk is not logged in");
            FinishPost();
            WaitAsyncOperationLayer.HideIfExist();
        }
    }


    /// <summary>
    /// Sends the text to OK as a media topic with a fixed caption and an image address built from
    /// the id. No login state is checked, and no result is awaited.
    /// </summary>
    public static void PostOkMediaTopic(string ogid, string str)
    {
        // Logs the text before its line breaks are removed, so the log shows it as the caller
        // passed it.
        SuperSonicComponent.WebLog("Try post OK mediatopic:" + str);

        // Removes both real and escaped line breaks, so the topic text is one line.
        str = str.Replace('\n', ' ');
        // Real newlines are replaced first, then the escaped two-character form. For example, A, a
        // newline, B, then \\n and C becomes A B C.
        str = str.Replace("\\n", " ");

        // The OK post needs a full image address, so the relative path is prefixed with the host.
        string img_url = "https://cdn.example/" + PictureByOgID(ogid);

        // An id with no case gives an address ending in none.png, and the topic is still posted
        // with that image.
        OKComponent.PostMediaTopic("Новое достижение.", img_url, str);
        // Finishes right after sending, without waiting for a result.
        FinishPost();
        WaitAsyncOperationLayer.HideIfExist();
    }


    /// <summary>
    /// The published action runs at most once; it is cleared after the call so a later post does
    /// not fire it again.
    /// </summary>
    public static void FinishPost()
    {
        // Safe to call from every exit, even more than once in a flow, because after the first run
        // the field is null and later calls do nothing.
        if (action_published != null)
        {
            // The field is cleared only after the action returns, so a new value assigned to
            // action_published inside the action is overwritten with null.
            action_published();
            action_published = null;
        }
    }

}
