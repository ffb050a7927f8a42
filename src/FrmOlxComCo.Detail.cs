/*
 * Visits each pending target in the browser and turns it into a result row. For each page it logs
 * in again if a login button appears, skips pages with a no-details notice, finds the user link,
 * reads an address and coordinates from the page and rejects users already in the results. It then
 * fetches the user's JSON with the browser's cookies and fills name, phone, photo and a fallback
 * address. Handled targets leave Session.Targets and the session is saved, so a continued run
 * resumes from what is left; after the loop the run is marked complete and reported.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace Obsalin
{
    public partial class FrmOlxComCo : FrmWithCallBack
    {
        /// <summary>
        /// As async void it is not awaited by UpdateControlState; exceptions reach only the catch
        /// at the end, which logs the last step reached.
        /// </summary>
        public async void GetDetail()
        {
            // step records how far the current target got, so the catch can name the failing
            // stage; a failure in the HTTP request logs step 13.
            int step = 0;
            Session.LastProcess = "";
            string lastUrl = "";
            try
            {
                step = 1;
                var counter = 0;
                int total = Session.Targets.Count;
                // The maximum is the target count at the start, while only saved results advance
                // the bar.
                Invoke(new Action(() => Progres.Maximum = total));
                step = 2;
                // Iterates a copy, because handled targets are removed from Session.Targets inside
                // the loop and changing a List being enumerated throws.
                var targets = Session.Targets.ToList();
                foreach (var target in targets)
                {
                    // IsProcessing is checked before each target and after waits, so Stop takes
                    // effect at the next check, not mid-step.
                    if (!Session.IsProcessing) { return; }
                    step = 3;
                    // Mapster builds a new Lead from the target; the lead's Url is later compared
                    // with each target's url to remove it.
                    var lead = Mapster.TypeAdapter.Adapt<Lead>(target);
                    counter++;
                    lastUrl = lead.Url;
                    AddLog(string.Format(Module1.SERT("ﵛﴐﵝﴀﴈﵛﴑﵝﴏﵛﴒﵝﴉﴀﴚﴀﵛﴓﵝ", 1568210208), Sunny.UI.BaseConfig<CT>.Current.GetDetail, counter, total, lead.Name), Module1.SERT("⦓⦴⦼⦵", 342960602), true);
                    // Navigation may take up to 30000 ms, then 500 ms more pass before elements
                    // are searched.
                    await Browser.NavigateAndWaitAsync(lead.Url, 30000);

                    await Task.Delay(500);
                    if (!Session.IsProcessing) { return; }
                    step = 4;
                    var loginButton = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("ᙢᙢᘯᘸᘹᘹᘢᘣᘖᘍᘩᘬᘹᘬᙠᘬᘸᘹᙠᘤᘩᙰᙪᘯᘹᘣᘁᘢᘪᘤᘣᙪᘐ", 757274189), true);
                    // On failed login the run stops, Continue shows, and this target stays in
                    // Session.Targets so a continued run retries it.
                    if (loginButton != null)
                    {
                        await loginButton.ClickAsync();
                        var isLoggedIn = await AutoLogin();
                        if (!isLoggedIn)
                        {
                            StopScrape();
                            BtnContinue.Visible = true;
                            AddLog(Sunny.UI.BaseConfig<CT>.Current.PleaseLogin, Module1.SERT("", 420281737), true);
                            ShowWarningDialog(Sunny.UI.BaseConfig<CT>.Current.PleaseLogin, true);
                            return;
                        }
                    }

                    step = 5;
                    var noDetailNotice = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("磝磝碁碂碓碜碩碑碝碜碆碓碛碜碁磚碆碗碊碆磚磛磞磒磕碧碂碁磜磜磜磒碜碝磒碗碜碑碝碜碆碀碓碟碝碁磒碜碓碖碓磒碂碓碀碓磒碗碁碆碓磒碐砈碁碃碇碗碖碓磒磈磚磕磛碯", 1359182066), true);
                    // Pages showing this notice are dropped from the targets without a row, and
                    // the loop goes on to the wait.
                    if (noDetailNotice != null)
                    {
                        AddLog(string.Format(Module1.SERT("ϨϊϛϫϊϛώφσΏϜϛϊϟΏϔΟϒΏΕΏϔΞϒΏ\u0382ΏϔΝϒ", 1259340719), step, lead.Url, Sunny.UI.BaseConfig<CT>.Current.DetailDataNotFound), Module1.SERT("\uEB48\uEB7E\uEB6D\uEB71", 1882647327), true);
                        this.Session.Targets.RemoveAll(x => x.url == lead.Url);
                    }
                    else
                    {
                        step = 6;
                        string userLink = "";
                        var userLinkElement = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 711867914), false);
                        if (userLinkElement != null)
                        {
                            userLink = await userLinkElement.GetAttributeAsync<string>(Module1.SERT("숔숎숙숚", 945930876));
                        }
                        step = 7;
                        // If the first element is missing or its attribute empty, a second
                        // selector is tried for the user link.
                        if (string.IsNullOrEmpty(userLink))
                        {
                            var profileLink = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("⌢⌢⍬⍖⍮⍢⍣⍹⍬⍤⍣⍾⌥⍍⍥⍿⍨⍫⌡⌭〉⌢⍽⍿⍢⍫⍤⍡⍨⌢〉⌤⍐", 847454989), true);
                            if (profileLink != null)
                            {
                                userLink = await profileLink.GetAttributeAsync<string>(Module1.SERT("ḇḝḊḉ", 544874095));
                            }
                        }
                        step = 8;
                        // Without a user link there is no id to look up, so the target is logged
                        // and dropped.
                        if (string.IsNullOrEmpty(userLink))
                        {
                            AddLog(string.Format(Module1.SERT("", 1770932604), step, lead.Url, Sunny.UI.BaseConfig<CT>.Current.LinkToUserNotFound), Module1.SERT("鯹鯎鯎鯓鯎", 1817877436), true);
                            this.Session.Targets.RemoveAll(x => x.url == lead.Url);
                        }
                        else
                        {
                            step = 9;
                            var addressElement = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 1703469192), true);
                            // The address comes from a dedicated element if present, else from a
                            // location section that must have exactly two parts, the first giving
                            // the address.
                            if (addressElement != null)
                            {
                                lead.Address = await addressElement.GetInnerTextAsync();
                            }
                            else
                            {
                                var locationSection = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 834974722), true);
                                if (locationSection != null)
                                {
                                    var locationParts = await locationSection.QuerySelectorAllAsync(Module1.SERT("슰슽슢", 612614868));
                                    if (locationParts.Length == 2)
                                    {
                                        lead.Address = await WebView2Helper.GetText(locationParts[0], "");
                                        lead.Address = lead.Address.Trim();
                                        var mapElement = await locationSection.QuerySelectorAsync(Module1.SERT("", 162324076));
                                        if (mapElement != null)
                                        {
                                            var mapAttribute = await mapElement.GetAttributeAsync<string>(Module1.SERT("邆邇邖", 1998491893));
                                            if (!string.IsNullOrEmpty(mapAttribute))
                                            {
                                                // Coordinates come from the map attribute only when
                                                // it lacks a certain text: latitude is the first
                                                // piece of the text between two markers, longitude
                                                // the last, each cut before a further separator.
                                                if (!mapAttribute.Contains(Module1.SERT("⢒⢉⢃⢂⢁⢎⢉⢂⢃", 561391847)))
                                                {
                                                    lead.Latitude = Extensions.Split(StringHelper.GetBetween(mapAttribute, Module1.SERT("", 295356777), Module1.SERT("", 89829054)), Module1.SERT("솹솮쇟", 1864745372), StringSplitOptions.None).FirstOrDefault();
                                                    lead.Longitude = Extensions.Split(StringHelper.GetBetween(mapAttribute, Module1.SERT("", 1756773130), Module1.SERT("ꘃꙉꙄꙋꙂꙐꙄꙂꙀ", 511813157)), Module1.SERT("곲곥겔", 1917889751), StringSplitOptions.None).LastOrDefault();
                                                    if (!string.IsNullOrEmpty(lead.Latitude))
                                                    {
                                                        lead.Latitude = Extensions.Split(lead.Latitude, Module1.SERT("磘", 1089501438), StringSplitOptions.None)[0];
                                                    }
                                                    if (!string.IsNullOrEmpty(lead.Longitude))
                                                    {
                                                        lead.Longitude = Extensions.Split(lead.Longitude, Module1.SERT("ᶜ", 597761466), StringSplitOptions.None)[0];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            step = 10;
                            // A second layout is tried only when the address is still empty; the
                            // section is scrolled into view and its first part's text taken.
                            if (string.IsNullOrEmpty(lead.Address))
                            {
                                var addressSection = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("ୢୢବଖ\u0B0D\u0B29ବହବୠବସହୠତ\u0B29୰୪ଽିଢଫତଡନଁତଣଦଙଵହ୪ଐୢୣୣୢୣୣ", 1394608973), true);
                                if (addressSection != null)
                                {
                                    await addressSection.ScrollIntoViewIfNeededAsync(null);
                                    var addressParts = await addressSection.QuerySelectorAllAsync(Module1.SERT("\uF350\uF35D\uF342", 933360436));
                                    lead.Address = await WebView2Helper.GetText(addressParts.FirstOrDefault(), "");
                                    lead.Address = lead.Address.Trim();
                                    var mapLink = await addressSection.QuerySelectorAsync(Module1.SERT("젌절젂", 1545193573));
                                    if (mapLink != null)
                                    {
                                        var mapHref = await mapLink.GetAttributeAsync<string>(Module1.SERT("", 1841183340));
                                        if (!string.IsNullOrEmpty(mapHref))
                                        {
                                            if (!mapHref.Contains(Module1.SERT("", 1825690238)))
                                            {
                                                lead.Latitude = Extensions.Split(StringHelper.GetBetween(mapHref, Module1.SERT("", 1890433114), Module1.SERT("", 1780271721)), Module1.SERT("戣戴扅", 1557291526), StringSplitOptions.None).FirstOrDefault();
                                                lead.Longitude = Extensions.Split(StringHelper.GetBetween(mapHref, Module1.SERT("", 861095331), Module1.SERT("", 100186806)), Module1.SERT("", 1442593684), StringSplitOptions.None).LastOrDefault();
                                                if (!string.IsNullOrEmpty(lead.Latitude))
                                                {
                                                    lead.Latitude = Extensions.Split(lead.Latitude, Module1.SERT("㲋", 410139821), StringSplitOptions.None)[0];
                                                }
                                                if (!string.IsNullOrEmpty(lead.Longitude))
                                                {
                                                    lead.Longitude = Extensions.Split(lead.Longitude, Module1.SERT("Ӑ", 281150710), StringSplitOptions.None)[0];
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Every lead gets the same fixed country value.
                            lead.Country = Module1.SERT("鈄钺钰钩鈀鈍鈔鈄鈄鉆钿椕楗楡楼楔欼", 1889314147);
                            if (!string.IsNullOrEmpty(lead.Address))
                            {
                                var addressItems = Extensions.Split(lead.Address, Module1.SERT("㴿㴳", 2103328019), StringSplitOptions.None);
                                // With more than two parts the last gives State and the one before
                                // it City; parts [A, B, C] give State from C and City B, and since
                                // there are exactly three, Address becomes A. With four or more,
                                // Address keeps its full text.
                                if (addressItems.Length > 2)
                                {
                                    lead.State = addressItems[addressItems.Length - 1];
                                    // Removes every character that is not a Unicode letter or a
                                    // space, so digits and punctuation vanish before trimming.
                                    lead.State = System.Text.RegularExpressions.Regex.Replace(lead.State, @"[^\p{L} ]", "").Trim();
                                    lead.City = addressItems[addressItems.Length - 2].Trim();
                                }
                                if (addressItems.Length == 3)
                                {
                                    lead.Address = addressItems[0];
                                }
                            }
                            step = 11;
                            // ExtId is the last piece of the user link after splitting; it keys
                            // both the duplicate check and the data request.
                            lead.ExtId = Sunny.UI.CollectionsEx.Last(Extensions.Split(userLink, Module1.SERT("蓜", 1188791539), StringSplitOptions.None));
                            // Duplicates are matched by ExtId among existing rows, so several
                            // listings from one user yield one row.
                            var exists = Result.Datas.Where(x => x.ExtId == lead.ExtId).FirstOrDefault();
                            if (exists != null)
                            {
                                AddLog(string.Format(Module1.SERT("ꟳꟑꟀ\uA7F0ꟑꟀꟕ\uA7DDꟘꞔꟇꟀꟑꟄꞔ꟏ꞄꟉꞔꞎꞔ꟏ꞅꟉꞔꞙꞔ꟏ꞆꟉ", 689547188), step, lead.Url, Sunny.UI.BaseConfig<CT>.Current.DuplicateData), Module1.SERT("\uE5A7\uE580\uE588\uE581", 991553006), true);
                                this.Session.Targets.RemoveAll(x => x.url == lead.Url);
                            }
                            else
                            {
                                step = 12;
                                string userJson = "";
                                string dataUrl = Module1.SERT("", 310357494) + lead.ExtId;
                                var apiUri = new Uri(dataUrl);

                                var cookies = new CookieContainer();
                                using (var handler = new HttpClientHandler { CookieContainer = cookies })
                                {
                                    using (var httpClient = new HttpClient(handler))
                                    {
                                        // Cookies for the request address are copied from the
                                        // WebView2 cookie manager into the HttpClient container,
                                        // so the request carries the browser's session.
                                        var browserCookies = await Browser.WebView.CoreWebView2.CookieManager.GetCookiesAsync(dataUrl);
                                        foreach (var item in browserCookies)
                                        {
                                            cookies.Add(new System.Net.Cookie(item.Name, item.Value, item.Path, item.Domain));
                                        }
                                        step = 13;
                                        var response = await httpClient.GetAsync(dataUrl);
                                        // A non-success status leaves userJson empty, which the
                                        // check below treats as a missing user for any non-empty
                                        // ExtId.
                                        if (response.IsSuccessStatusCode)
                                        {
                                            userJson = await response.Content.ReadAsStringAsync();
                                        }
                                    }
                                }

                                step = 14;
                                // The response must contain ExtId as text; unlike the other
                                // rejections, this one keeps the target in Session.Targets.
                                if (!userJson.Contains(lead.ExtId))
                                {
                                    AddLog(string.Format(Module1.SERT("", 172770076), step, lead.Url, userLink, Sunny.UI.BaseConfig<CT>.Current.UserIdNotFound), Module1.SERT("庣应应庉应", 950820582), true);
                                }
                                else
                                {
                                    step = 15;
                                    var user = JsonConvert.DeserializeObject<OlxUser>(userJson);
                                    lead.Name = user.data.name;
                                    lead.Category = Session.Category;
                                    lead.Phone = user.data.phone;
                                    step = 16;
                                    if (lead.Phone != null)
                                    {
                                        // Two single characters are stripped from the phone
                                        // number.
                                        lead.Phone = lead.Phone.Replace(Module1.SERT("掎", 617440165), "").Replace(Module1.SERT("瀦", 1313763334), "");
                                    }
                                    step = 17;
                                    // Photo is the url of the first image, if there is one.
                                    if (user.data.images != null && user.data.images.Length > 0)
                                    {
                                        lead.Photo = user.data.images[0].url;
                                    }
                                    step = 18;
                                    // The showroom address is used only when the page gave none;
                                    // five parts are joined with separators, and postal code and
                                    // coordinates replace any earlier values.
                                    if (string.IsNullOrEmpty(lead.Address) && user.data.showroom_address != null)
                                    {
                                        var showroom = user.data.showroom_address;
                                        lead.Address = string.Concat(new string[]
                                        {
                                            showroom.addressLine1,
                                            Module1.SERT("ᮦ᮫ᮦ", 1732713350),
                                            showroom.addressLine2,
                                            Module1.SERT("컒컞", 1896926974),
                                            showroom.locality,
                                            Module1.SERT("ڲھ", 1750927006),
                                            showroom.city,
                                            Module1.SERT("蟡蟭", 2031978445),
                                            showroom.state
                                        });
                                        lead.Postal = showroom.Pincode;
                                        lead.Latitude = showroom.latitude;
                                        lead.Longitude = showroom.longitude;
                                    }
                                    step = 19;
                                    // The target is removed and the session saved right after the
                                    // row is added, so a continued run does not visit it again.
                                    this.Session.Targets.RemoveAll(x => x.url == lead.Url);
                                    Result.AddData(lead);
                                    this.Session.LastUpdate = DateTime.Now;
                                    SaveSession(false);
                                    object menu = FrmMenu;
                                    // The menu is reached by reflection through Type.InvokeMember
                                    // with the account and the result count as text, so no menu
                                    // type needs to be known here.
                                    menu.GetType().InvokeMember(Module1.SERT("", 757435318), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, menu, new object[] { Account, Result.Datas.Count.ToString() });
                                    step = 20;
                                    // Skipped and duplicate targets never advance the bar, so it
                                    // can end below its maximum.
                                    Invoke(new Action(() => Progres.Value = Progres.Value + 1));
                                    step = 21;
                                    if (Session.IsDebug)
                                    {
                                        AddLog(JsonConvert.SerializeObject(lead), Module1.SERT("騣騄騌騅", 1131125354), true);
                                    }
                                    // Checked again after saving, so a Stop during this target
                                    // ends the run before the pause.
                                    if (!this.Session.IsProcessing) { return; }
                                }
                            }
                        }
                    }

                    step = 22;
                    RandomGenerator random = new RandomGenerator();
                    // The pause between targets is a whole number of seconds from RandomNumber
                    // bounded by IntervalDetailMin and IntervalDetailMax; 4 means ShowWaiting(4)
                    // and a 4000 ms delay.
                    int num = random.RandomNumber(Session.Cfg.IntervalDetailMin, Session.Cfg.IntervalDetailMax);
                    ShowWaiting(num);
                    await Task.Delay(num * 1000);
                }

                step = 23;
                // Reached only when the loop runs out of targets; an early return skips it,
                // leaving LastProcess empty so the session still counts as unfinished.
                StopScrape();
                timerSaveSetting.Enabled = false;
                this.Session.LastProcess = Module1.SERT("", 680031510);
                this.Session.LastUpdate = DateTime.Now;
                SaveSession(false);
                step = 24;
                var waitLimit = 10000;
                var count = 0;
                // Polls every 100 ms for at most 10000 / 100 = 100 rounds, about 10 s, until no
                // result has Progres below 2.
                while (count < waitLimit / 100)
                {
                    if (Result.Datas.Count(x => x.Progres < 2) == 0) { break; }
                    await Task.Delay(100);
                    count++;
                }
                step = 25;
                // The browser returns to the last visited target's page.
                Browser.WebView.CoreWebView2.Navigate(lastUrl);
                var completed = Sunny.UI.BaseConfig<CT>.Current.Completed.Replace(Module1.SERT("ﵐﵿ﵄﵄﵇ﵥ﵊﵆﵎ﵖ", 1987902763), ToolName);
                AddLog(completed, Module1.SERT("ⵃⵤ\u2D6Cⵥ", 1165896970), true);
                ShowSuccessDialog(completed, true);
            }
            catch (Exception ex)
            {
                // Any exception ends the whole run here with the step and message logged; the
                // remaining targets stay in Session.Targets.
                AddLog(string.Format(Module1.SERT("", 269477932), step, ex.Message), Module1.SERT("塅塲塲塯塲", 185817088), true);
            }
        }
    }
}
