using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;

/// <summary>
/// Calls one method of an edition class: ?class=Name&amp;method=Name&amp;parameter=value…, each
/// parameter by its name, and writes {"result":…,"refs":{…}} or {"error":"…"} as JSON.
/// </summary>
public static class EditionCall
{
    /// <summary>The device-binding writes that every Register makes only after its licence and trial checks.</summary>
    private static readonly string[] BehindRegister = { "InsertUser", "ifbang" };

    public static void Run(HttpContext context, Func<string, object> create)
    {
        context.Response.ContentType = "application/json";
        object answer;
        try
        {
            string name = context.Request["class"];
            string method = context.Request["method"];
            object target = string.IsNullOrEmpty(name) ? null : create(name);
            if (target == null)
            {
                throw new ArgumentException("unknown class: " + name);
            }
            MethodInfo call = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == method && !BehindRegister.Contains(m.Name) && m.GetParameters().All(p => context.Request[p.Name] != null || p.IsOut))
                .OrderByDescending(m => m.GetParameters().Length)
                .FirstOrDefault();
            if (call == null)
            {
                throw new ArgumentException("unknown method: " + method);
            }
            ParameterInfo[] parameters = call.GetParameters();
            object[] args = parameters.Select(p => ToType(context.Request[p.Name], p.ParameterType)).ToArray();
            object result = call.Invoke(call.IsStatic ? null : target, args);
            answer = new
            {
                result,
                refs = parameters.Where(p => p.ParameterType.IsByRef).ToDictionary(p => p.Name, p => args[p.Position])
            };
        }
        catch (Exception ex)
        {
            answer = new { error = (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message };
        }
        context.Response.Write(JsonConvert.SerializeObject(answer));
    }

    private static object ToType(string value, Type type)
    {
        Type t = type.IsByRef ? type.GetElementType() : type;
        if (value == null)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }
        if (t == typeof(string))
        {
            return value;
        }
        if (t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime))
        {
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }
        return JsonConvert.DeserializeObject(value, t);
    }
}
