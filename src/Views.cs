/*
 * The form's views: the log and result grids, which show their Datas again once AdaPerubahan is set,
 * and the tree of lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obsalin
{
    public class DataView<T> : UserControl
    {
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoGenerateColumns = false,
            RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private readonly Timer timer = new Timer { Interval = 500, Enabled = true };

        public List<T> Datas { get; set; } = new List<T>();
        public bool AdaPerubahan { get; set; }

        public DataView(params string[] columns)
        {
            foreach (var column in columns)
            {
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = column, DataPropertyName = column });
            }
            Controls.Add(grid);
            timer.Tick += (s, e) =>
            {
                if (AdaPerubahan)
                {
                    AdaPerubahan = false;
                    grid.DataSource = Datas.ToList();
                }
            };
            Disposed += (s, e) => timer.Dispose();
        }

        public void AddData(T data)
        {
            Datas.Add(data);
            AdaPerubahan = true;
        }

        /// <summary>Each column's header is the CT text of the same name.</summary>
        public void Translate()
        {
            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.HeaderText = (string)typeof(CT).GetProperty(column.Name).GetValue(CT.Current);
            }
        }
    }

    public class LogView : DataView<Log>
    {
        public LogView() : base("Time", "Category", "Message")
        {
        }

        /// <summary>addToDebug also writes the entry to the program's output.</summary>
        public void AddData(string tool, string message, string category, bool addToDebug)
        {
            AddData(new Log { Time = DateTime.Now, Tool = tool, Category = category, Message = message });
            if (addToDebug)
            {
                Console.WriteLine($"{tool} [{category}] {message}");
            }
        }
    }

    public class ResultView : DataView<Lead>
    {
        public ResultView() : base("Name", "Phone", "Address", "City", "State", "Url")
        {
        }
    }

    /// <summary>A tree of lists: one node at the top for each list, its pages below it.</summary>
    public class ListTreeView : TreeView
    {
        public List<TreeNode> SelectedNodes => Nodes.Cast<TreeNode>().ToList();

        public TreeNode AddNode(string text) => Nodes.Add(text);

        public void SelectNode(TreeNode node) => SelectedNode = node;
    }

    public static class TreeNodeExtensions
    {
        public static TreeNode AddNode(this TreeNode node, string text, Color color)
        {
            var child = node.Nodes.Add(text);
            child.ForeColor = color;
            return child;
        }
    }
}
