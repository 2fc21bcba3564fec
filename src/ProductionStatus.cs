namespace DBUtility
{
    /// <summary>
    /// States of a production task (column ST) that ProductionPhoneInterface treats as issued.
    /// The numbers the ERP stores are not in the repository: the members take the order they are
    /// listed in.
    /// </summary>
    public enum ProductionStatus
    {
        订单下达,
        资料下达,
        材料下达
    }
}
