/*
 * Container shapes for product samples: a response that wraps the samples, the samples list
 * itself, and a list of sample items.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ProductSamplesResponse
    {
        public ProductSamples ProductSamples { get; set; }
    }

	public class ProductSamples
	{

        public List<ProductSample> ProductSample { get; set; }
	}

    public class SampleItems
    {

        public List<ProductSampleItem> SampleItem { get; set; }
    }
}
