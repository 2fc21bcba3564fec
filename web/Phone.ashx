<%@ WebHandler Language="C#" Class="PhoneHandler" %>

using System;
using System.Web;
using DBUtility.PhoneInterface;

/// <summary>
/// The phone app's entry. An edition of the phone family comes from PhoneInterfaceManger; the
/// other classes of DBUtility.PhoneInterface are made by name the same way.
/// </summary>
public class PhoneHandler : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        EditionCall.Run(context, name =>
        {
            Type type = typeof(BasePhoneInterface).Assembly.GetType("DBUtility.PhoneInterface." + name);
            if (type == null || type.IsAbstract)
            {
                return null;
            }
            return typeof(BasePhoneInterface).IsAssignableFrom(type) ? PhoneInterfaceManger.getPhoneInterfaceVersion(name) : Activator.CreateInstance(type);
        });
    }
}
