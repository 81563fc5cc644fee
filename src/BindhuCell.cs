/*
 * Holds the lines shown in one degree cell. Size is the line count reserved for the whole sign
 * row, read from BindhuViewModel.Sizes at the sign index given to the constructor.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class BindhuCell
    {
        private List<BindhuLine> bindhuLines = new List<BindhuLine>();
        int i;

        public BindhuCell(int n)
        {
            i = n;
        }

        public List<BindhuLine> BindhuLines { get { return bindhuLines; } }

        public int Size
        {
            get
            {
                return BindhuViewModel.Sizes[i];
            }
        }
    }
}
