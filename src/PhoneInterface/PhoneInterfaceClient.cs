namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Adds no members; all behaviour comes from SolnoRenDataService.
    /// </summary>
    class PhoneInterfaceClient:SolnoRenDataService
    {
        public PhoneInterfaceClient() : base() { }
    }
}
