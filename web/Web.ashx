<%@ WebHandler Language="C#" Class="WebHandler" %>

using System.Web;
using DBUtility.WEBEditionName;

/// <summary>
/// The web side's entry: the edition comes from WEBEditionNameManger.
/// </summary>
public class WebHandler : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        EditionCall.Run(context, name => WEBEditionNameManger.getPhoneInterfaceVersion(name));
    }
}
