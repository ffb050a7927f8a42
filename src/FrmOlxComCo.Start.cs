/*
 * Loads the lists from the list service into the rv_List tree and brings up the browser. Start
 * runs SetDataList, polls for Browser, then sets up the browser, the URL filters and the settings
 * in that order. SetDataList rebuilds the tree only when its number of top-level nodes differs
 * from the number of lists. Every change to the tree goes through RunOnUiThread, which runs each
 * change before it returns, so the changes keep their order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Module1F3;
using System.Text.RegularExpressions;
using System.Linq;
using System.Drawing;

namespace Obsalin
{
    public partial class FrmOlxComCo : FrmWithCallBack
    {
        public async Task SetDataList(bool CallFromRefresh = false)
        {
            // A refresh first asks for the main lists only as a check: a failed or empty answer
            // logs its message and stops before the tree is touched.
            if (CallFromRefresh)
            {
                var rssData = await Common.PostRSS<List<List>>(new RequestParam
                {
                    ajax_id = "SortData",
                    Data = RequestMethodHelper.SortData(CategoryMethod.OLX, ModelMethod.RssMain, new List<string> { ParamsKey.StatusIds }),
                    Type = param_type.url
                });
                if (rssData.hasError || rssData.Value.Count < 1)
                {
                    AddLog(rssData.Msg);
                    return;
                }
            }
            var listFiles = await Common.PostRSS<List<List>>(new RequestParam
            {
                ajax_id = "SortData",
                Data = RequestMethodHelper.SortData(CategoryMethod.OLX, ModelMethod.RssLater,
                    new List<string> { ParamsKey.ErrorFile, ParamsKey.MissingFile }),
                Type = param_type.url
            });
            if (listFiles.hasError || listFiles.Value.Count < 1)
            {
                AddLog(listFiles.Msg);
                return;
            }
            var files = listFiles.Value;
            // SelectedNodes is every top-level node, so 2 lists over an emptied tree rebuild it,
            // while 2 lists over 2 nodes leave it alone.
            if (rv_List.SelectedNodes.Count != files.Count)
            {
                var selectNode = rv_List.SelectedNode;
                // With no node selected, the tree is cleared and gets only the list names. With a
                // top-level node selected, the names are added without clearing.
                if (selectNode == null || selectNode.Parent == null)
                {
                    if (selectNode == null)
                    {
                        RunOnUiThread(rv_List.Nodes.Clear);
                    }

                    foreach (var list in files) RunOnUiThread(() => rv_List.Nodes.Add(list.Name));
                    return;
                }
                RunOnUiThread(rv_List.Nodes.Clear);
                foreach (var list in files)
                {
                    RunOnUiThread(() =>
                   {
                       // Takes the digits of a line's last segment: "x/y/z/55.html" gives "55",
                       // since the first group is greedy.
                       List<string> blackIds = t_black.Lines.Where(t => Regex.IsMatch(t, @"(.+)/(.+)/(\d+)\.(php|html)")).Select(t => Regex.Match(t, @"(.+)/(.+)/(\d+)\.(php|html)").Groups[3].Value).Distinct().ToList();
                       var rvNode = rv_List.AddNode(list.Name);
                       list.ListChild.ForEach(t => rvNode.AddNode(t, blackIds.Contains(t.Split('/').ElementAtOrDefault(2)) ? Color.Red : Color.Black));
                   });
                }

                RunOnUiThread(() => rv_List.ExpandAll());
                // Clear dropped the old selection, so a top-level node with its text is looked
                // for; if none matches, the old node is passed on as it is.
                if (!selectNode.IsSelected)
                {
                    foreach (var rvNode in rv_List.SelectedNodes)
                    {
                        if (selectNode.Text == rvNode.Text)
                        {
                            selectNode = rvNode;
                            break;
                        }
                    }

                    RunOnUiThread(() => rv_List.SelectNode(selectNode));
                }
            }
        }

        #region Business

        public async void Start()
        {
            var step = 0;
            try
            {
                step = 1;
                await SetDataList();
                step = 2;
                var waitLimit = 10000;
                // Checks 100 times, 100 ms apart; if Browser is still null after that, InitBrowser
                // throws and step 3 is logged.
                for (var i = 0; i < waitLimit / 100; i++) // đợi cho trình duyệt WebView hoàn toàn sẵn sàng
                {
                    if (Browser != null) break;
                    await Task.Delay(100);
                }

                step = 3;
                await Browser.InitBrowser();
                InitFilterUrl();
                InitAdvancedSetting();
            }
            catch (Exception e)
            {
                AddLog($"Lỗi {step} : {e.Message}", "Chờ 1 chút và khởi động lại app", true);
            }
        }

        #endregion
    }
}
