/*
 * Displays the two rate columns of a local SQLite table as red and green line graphs that are
 * rebuilt every five seconds. The constructor creates the database file and its arb table when
 * absent and opens the shared static connection. Each timer tick reads the latest rows of each
 * column through LoadStockRates, wraps each list in a data source that maps dates to the x axis,
 * and redraws the plotter's graphs. Ticks run on the UI thread after the constructor returns, so
 * the connection exists before the first read.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Data.Common;
using System.IO;

namespace WpfApplication1
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Latest rows of each column, replaced on every tick.
        /// </summary>
        private List<StockInfo> first_;
        private List<StockInfo> second_;
        private string databaseName = "C:\\str.db";
        /// <summary>
        /// Static so the static LoadStockRates can reach it; it is opened in the constructor and is
        /// not closed here.
        /// </summary>
        public static SQLiteConnection connection;

        public MainWindow()
        {
            InitializeComponent();
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += timerTick_Chart;
            // Ticks of a DispatcherTimer run on the UI thread, so the handler can change the
            // plotter directly.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 5);
            dispatcherTimer.Start();
            if (!File.Exists(databaseName))
            {
                SQLiteConnection.CreateFile(databaseName);   
                if (File.Exists(databaseName))
                {
                    connection = new SQLiteConnection("Data Source=" + databaseName + ";");
                    // A new file gets the arb table with a text date and the two real columns that
                    // LoadStockRates reads.
                    SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE arb (date TEXT, first REAL, second REAL);", connection);
                    connection.Open();
                    cmd.ExecuteNonQuery();
                }

            }
            else
            {
                connection = new SQLiteConnection("Data Source=" + databaseName + ";");
                connection.Open();
            }
        }
        public struct StockInfo
        {
            public DateTime Date { get; set; }
            public double Rate { get; set; }
        }
        
        public void timerTick_Chart(object sender, EventArgs e)
        {
            // Clears the previous tick's graphs so lines don't pile up; the horizontal axis is
            // then added back.
            plotter.RemoveUserElements();
            
            plotter.HorizontalAxis.AddToPlotter(plotter);
            plotter.Legend.LegendLeft = 10;
            plotter.Legend.LegendRight = double.NaN;
            first_ = LoadStockRates("first");
            second_ = LoadStockRates("second");
            plotter.AddLineGraph(CreateCurrencyDataSource(first_), Colors.Red, 1, "Fbid-Aask");
            plotter.AddLineGraph(CreateCurrencyDataSource(second_), Colors.Green, 1, "Fask-Abid");
        }

        private static List<StockInfo> LoadStockRates(string instr)
        {
            // Counts the rows by reading them one by one, to get the offset for the second query.
            SQLiteCommand cmd1 = new SQLiteCommand("SELECT date FROM 'arb';", MainWindow.connection);
            SQLiteDataReader rdr1 = cmd1.ExecuteReader();
            int n = 0;
            foreach (DbDataRecord r in rdr1) n++;
            rdr1.Dispose();
            cmd1.Dispose();

            // LIMIT offset,count skips the first n-200 rows in date order; with 500 rows it skips
            // 300 and returns the last 200, since the count n exceeds what remains. The instr text
            // is pasted into the SQL, so it must name a column of arb.
            SQLiteCommand cmd = new SQLiteCommand("SELECT date, " + instr + " FROM 'arb' ORDER BY date LIMIT " + (n - 200).ToString() + "," + n.ToString() + ";", MainWindow.connection);
            SQLiteDataReader rdr = cmd.ExecuteReader();
            List<StockInfo> stockInfoList = new List<StockInfo>(199);
            foreach (DbDataRecord r in rdr)
            {
                // Stored dates must match this exact text form, or ParseExact throws.
                string format = "yyyy-MM-dd HH:mm:ss.fff";
                string st = r[instr].ToString();
                stockInfoList.Add(new StockInfo
                {
                    Date = DateTime.ParseExact((string)r["date"], format, null),
                    Rate = Convert.ToDouble(st)
                });
            }
            rdr.Dispose();
            cmd.Dispose();
            return stockInfoList;
        }

        private EnumerableDataSource<StockInfo> CreateCurrencyDataSource(List<StockInfo> rates)
        {
            EnumerableDataSource<StockInfo> ds = new EnumerableDataSource<StockInfo>(rates);
            // X values come from dateAxis converting each date to a double, so the points line up
            // with that axis.
            ds.SetXMapping(ci => dateAxis.ConvertToDouble(ci.Date));
            ds.SetYMapping(ci => ci.Rate);
            return ds;
        }
    }
}
