/*
 * Reads and writes an object's XML attributes and elements separately; ImportXmlElement returns a
 * bool for each element.
 */
using System;

namespace QuataTro.Automation
{
	public interface IXmlSerialize
	{
		void ImportXmlAttributes(IXmlTextReaderEx reader);
		bool ImportXmlElement(IXmlTextReaderEx reader);
		void ExportXmlAttributes(IXmlTextWriterEx writer);
		void ExportXmlElements(IXmlTextWriterEx writer);
	}
}
