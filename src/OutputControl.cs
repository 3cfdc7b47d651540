/*
 * Builds a report as one RTF string: the source's title centred, then each paragraph's bold title
 * and its objects in order. An object is indented text, a bordered table, or a ZedGraph chart
 * embedded as PNG. SetDataSource must come before Show. The file is written to the temp folder
 * under the report title. On Unix xdg-open is started on it; elsewhere the program the system
 * links to the file opens it. Escape keeps the text pure ASCII, so the ASCII encoding loses
 * nothing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ZedGraph;
namespace ZENLEREX.Tools
{
	/// <summary>
	/// 报告输出：把数据源写成 Word 可打开的 RTF 文档（标题、段落、文字、表格和图形）
	/// </summary>
	public class OutputControl
	{
		private static readonly Color[] SeriesColors = { Color.SteelBlue, Color.Orange, Color.SeaGreen, Color.IndianRed, Color.MediumPurple };
		private IDataSource dataSource = null;

		public void SetDataSource(IDataSource dataSource)
		{
			this.dataSource = dataSource;
		}

		/// <summary>
		/// 生成报告，保存到临时目录，用系统关联的程序打开
		/// </summary>
		public bool Show()
		{
			// SimSun with charset 134 is the default font so escaped Chinese text can show; \fs21
			// is 10.5 pt, since font sizes are in half-points.
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil\fcharset134 SimSun;}}\fs21 ");
			rtf.Append(@"{\pard\qc\b\fs36 ").Append(Escape(dataSource.GetTitle())).Append(@"\par}");
			for (int p = 0; p < dataSource.GetParagraphCount(); p++)
			{
				rtf.Append(@"{\pard\b\fs28 ").Append(Escape(dataSource.GetParagraphTitle(p))).Append(@"\par}");
				for (int o = 0; o < dataSource.GetParagraphOutputObjectCount(p); o++)
				{
					object item = dataSource.GetParagrapOutputObject(p, o);
					// The object must be of the class matching its type, or the cast fails.
					switch (dataSource.GetParagrapOutputObjectType(p, o))
					{
						case ShowObjectType.Text:
							rtf.Append(@"{\pard\fi420 ").Append(Escape(((TextDataSource)item).Text)).Append(@"\par}");
							break;
						case ShowObjectType.Table:
							AppendTable(rtf, (TableDataSource)item);
							break;
						case ShowObjectType.Chart:
							AppendChart(rtf, (ChartDataSource)item);
							break;
					}
				}
			}
			rtf.Append("}");
			// The title becomes the file name, so a later report with the same title overwrites
			// the earlier file.
			string file = Path.Combine(Path.GetTempPath(), dataSource.GetTitle() + ".rtf");
			File.WriteAllText(file, rtf.ToString(), Encoding.ASCII);
			// Mono starts no program for a document (Access denied), so on Linux xdg-open is asked.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", "\"" + file + "\"");
			else
				Process.Start(file);
			return true;
		}

		private static void AppendTable(StringBuilder rtf, TableDataSource table)
		{
			rtf.Append(@"{\pard\qc\b ").Append(Escape(table.TableCaption)).Append(@"\par}");
			// Cell width is in twips: 9000 is shared among the columns and capped at 2000, e.g. 3
			// columns get 2000 each and 6 get 1500; Max avoids dividing by zero.
			int width = Math.Min(9000 / Math.Max(table.Columns.Count, 1), 2000);
			foreach (DataRow row in table.Rows)
			{
				// Each row repeats its own definition, and \cellx gives a cell's right edge, so
				// column c ends at c times width.
				rtf.Append(@"\trowd\trgaph60");
				for (int c = 1; c <= table.Columns.Count; c++)
					rtf.Append(@"\clbrdrt\brdrs\clbrdrl\brdrs\clbrdrb\brdrs\clbrdrr\brdrs\cellx").Append(c * width);
				// Only data rows are written, so column names never appear as a header.
				foreach (object value in row.ItemArray)
					rtf.Append(@"\pard\intbl ").Append(Escape(value.ToString())).Append(@"\cell");
				rtf.Append(@"\row");
			}
			// The plain paragraph ends the table, so following text isn't pulled into its last
			// row.
			rtf.Append(@"\pard\par ");
		}

		/// <summary>
		/// 图形：每行一个系列（itemName），其余列为分类
		/// </summary>
		private static void AppendChart(StringBuilder rtf, ChartDataSource chart)
		{
			rtf.Append(@"{\pard\qc\b ").Append(Escape(chart.ChartCaption)).Append(@"\par}");
			DataTable data = chart.Tables[0];
			// Every column except "itemName" is a category, e.g. itemName, Q1, Q2 gives two;
			// without an "itemName" column the array is one slot short.
			string[] categories = new string[data.Columns.Count - 1];
			for (int c = 0, i = 0; c < data.Columns.Count; c++)
				if (data.Columns[c].ColumnName != "itemName")
					categories[i++] = data.Columns[c].ColumnName;
			GraphPane pane = new GraphPane(new RectangleF(0, 0, 640, 360), "", "", "");
			pane.XAxis.Type = AxisType.Text;
			pane.XAxis.Scale.TextLabels = categories;
			for (int r = 0; r < data.Rows.Count; r++)
			{
				double[] values = new double[categories.Length];
				for (int i = 0; i < categories.Length; i++)
					values[i] = Convert.ToDouble(data.Rows[r][categories[i]]);
				string name = data.Rows[r]["itemName"].ToString();
				// Colours cycle through five, so the sixth series reuses the first.
				Color color = SeriesColors[r % SeriesColors.Length];
				// "折线图" draws lines; any other type draws bars.
				if (chart.ChartType == "折线图")
					pane.AddCurve(name, null, values, color);
				else
					pane.AddBar(name, null, values, color);
			}
			// AxisChange recomputes the scales from the added series before the image is drawn.
			pane.AxisChange();
			MemoryStream png = new MemoryStream();
			using (Bitmap image = pane.GetImage())
			{
				image.Save(png, ImageFormat.Png);
				// picwgoal and pichgoal are in twips; at 15 twips per pixel the image keeps its
				// pixel size on a 96 dpi screen.
				rtf.Append(@"{\pard\qc{\pict\pngblip\picw").Append(image.Width).Append(@"\pich").Append(image.Height)
					.Append(@"\picwgoal").Append(image.Width * 15).Append(@"\pichgoal").Append(image.Height * 15).Append(" ");
			}
			// The PNG bytes follow the picture header as two hex digits each.
			foreach (byte b in png.ToArray())
				rtf.Append(b.ToString("x2"));
			rtf.Append(@"}\par}");
		}

		/// <summary>
		/// RTF 转义：非 ASCII 字符写成 \uN?
		/// </summary>
		private static string Escape(string text)
		{
			StringBuilder escaped = new StringBuilder();
			// A null text gives an empty result.
			foreach (char c in text ?? "")
			{
				if (c == '\\' || c == '{' || c == '}')
					escaped.Append('\\').Append(c);
				else if (c > 127)
					escaped.Append(@"\u").Append((short)c).Append('?');
				else
					escaped.Append(c);
			}
			return escaped.ToString();
		}
	}
}
