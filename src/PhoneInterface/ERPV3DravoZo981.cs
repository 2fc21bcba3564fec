/*
 * An internal class, visible only within its assembly, that inherits everything from
 * ERPV3DravoZo98 and adds nothing.
 */
namespace DBUtility.PhoneInterface
{
  internal class ERPV3DravoZo981 : ERPV3DravoZo98
  {
  }
}
