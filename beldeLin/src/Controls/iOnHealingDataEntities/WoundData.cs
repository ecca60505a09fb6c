/*
 * WoundID is nullable, so an unset wound is distinct from ID 0.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class WoundData
    {
        public int? WoundID { get; set; }

        public List<CycleRange> CycleRanges { get; set; }
    }
}
