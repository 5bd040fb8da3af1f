/*
 * Builds a SOAP request envelope as a string. The XML declaration, the namespace URLs and the
 * suffix on the soap prefix can all be set. Each Add call queues a name/value pair that Create
 * writes as a child element of the SoapAction element in the tempuri.org namespace. SoapAction and
 * the pairs must be set before Create, which rebuilds the whole text each time it is called.
 */
using System;
using System.Security;
using System.Text;

public class Soap : Disposable
{
    /// <summary>
    /// Appended to the soap prefix: "12" gives soap12:Envelope, and the empty default keeps plain
    /// soap:Envelope.
    /// </summary>
    public String SoapType { get; set; } = "";

    public String version { get; set; } = "1.0";

    public String encoding { get; set; } = "utf-8";

    public String SoapUrl { get; set; } = "http://schemas.xmlsoap.org/soap/envelope/";

    public String xsiUrl { get; set; } = "http://www.w3.org/2001/XMLSchema-instance";
    
    public String xsdUrl { get; set; } = "http://www.w3.org/2001/XMLSchema";

    public String encodingStyle { get; set; } = " http://schemas.xmlsoap.org/soap/encoding/";

    public String SoapAction { get; set; } = "";

    public JsonList DetailList { get; set; } = new JsonObject();

    public void Add(String v, Object userName)
    {
        // Values are stored as text fields. Create converts them with Convert.ToString, so a null
        // value becomes an empty element.
        DetailList.Add(v, userName, FieldType.Text);
    }

    public String Create()
    {
        StringBuilder rXml = new StringBuilder("<?xml version=\"" + version + "\" encoding=\"" + encoding + "\"?>");
        rXml.Append("<soap" + SoapType + ":Envelope xmlns:soap" + SoapType + "=\"" + SoapUrl + "\" xmlns:xsi=\"" + xsiUrl + "\" xmlns:xsd=\"" + xsdUrl + "\">");
        rXml.Append("<soap" + SoapType + ":Header />");
        rXml.Append("<soap" + SoapType + ":Body soap" + SoapType + ":encodingStyle=\"" + encodingStyle + "\">");
        rXml.Append("<" + SoapAction + " xmlns=\"http://tempuri.org/\">");
        foreach (JsonItem item in DetailList)
        {
            // Only values are escaped with SecurityElement.Escape. Element names from Add, and
            // SoapAction, are written as given, so they must already be valid XML names.
            rXml.Append("<" + item.Name + ">" + SecurityElement.Escape(Convert.ToString(item.Value)) + "</" + item.Name + ">");
        }
        rXml.Append("</" + SoapAction + ">");
        rXml.Append("</soap" + SoapType + ":Body>");
        rXml.Append("</soap" + SoapType + ":Envelope>");

        return rXml.ToString();
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
