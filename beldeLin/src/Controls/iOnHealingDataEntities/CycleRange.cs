/*
 * A date span whose start and end may each be unset.
 */
using System;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class CycleRange
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
