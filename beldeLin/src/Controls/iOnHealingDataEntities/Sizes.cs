/*
 * Wraps the list of Size entries for a product; it is null until set.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Sizes
    {
        public List<Size> Size { get; set; }
    }
}
