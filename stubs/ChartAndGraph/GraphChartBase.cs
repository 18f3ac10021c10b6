// Stand-in for the Graph and Chart asset's GraphChartBase and GraphData: the chart keeps its categories' points and view settings; nothing draws.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartAndGraph
{
    public class GraphChartBase : MonoBehaviour
    {
        [SerializeField] GraphData mDataSource = new GraphData();

        public GraphData DataSource
        {
            get
            {
                if (mDataSource == null) mDataSource = new GraphData();
                return mDataSource;
            }
        }
    }

    [Serializable]
    public class GraphData
    {
        public bool AutomaticVerticallView = true;
        public double VerticalViewOrigin;
        public double VerticalViewSize = 1;
        readonly Dictionary<string, List<DoubleVector2>> categories = new Dictionary<string, List<DoubleVector2>>();

        /// <summary>True between StartBatch and EndBatch (the chart redraws once the batch ends; nothing draws here).</summary>
        public bool IsBatching { get; private set; }

        public void StartBatch() { IsBatching = true; }

        public void EndBatch() { IsBatching = false; }

        public void ClearCategory(string category)
        {
            Points(category).Clear();
        }

        public void AddPointToCategory(string category, double x, double y)
        {
            Points(category).Add(new DoubleVector2(x, y));
        }

        /// <summary>The points of a category in the order added (a category is made on first use: the inspector defines them in the game).</summary>
        public List<DoubleVector2> Points(string category)
        {
            if (!categories.TryGetValue(category, out List<DoubleVector2> points))
            {
                points = new List<DoubleVector2>();
                categories[category] = points;
            }
            return points;
        }
    }

    [Serializable]
    public struct DoubleVector2
    {
        public double x, y;
        public DoubleVector2(double x, double y) { this.x = x; this.y = y; }
    }
}
