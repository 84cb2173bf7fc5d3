using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace MinesweeperPathfinderModel.Engine.Collections
{
    public static class XMLUtils
	{
        /// <summary>
        /// Gets first attribute value from collection (attr XML extension).
        /// Or default value if not found or empty.
        /// </summary>
        /// <param name="att"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static string GetValueOrDefault(this IEnumerable<XAttribute> att, string defValue)
        {
            if ((att != null) && (att.ToList().Any()))
            {
                return att.ToList()[0].Value;
            }
            return defValue;
        }

	}
}
