namespace Facebook.Unity
{
    /// <summary>
    /// HTTP method used for Graph API requests.
    /// </summary>
    public enum HttpMethod
    {
        /// GET
        GET,

        /// POST
        POST,

        /// DELETE
        DELETE,
    }
}
