namespace Facebook.Unity
{
    /// <summary>
    /// Result of creating a new group via the Group API.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the created group ID.
        /// </summary>
        string GroupId { get; }
    }
}
