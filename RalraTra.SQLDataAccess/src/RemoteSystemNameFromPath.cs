namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Names the computer that holds a data folder given as a network (UNC) path.
    /// </summary>
    public class RemoteSystemNameFromPath
    {
        /// <summary>
        /// "\\server\share\dir" gives "server"; a local path, or null, gives null.
        /// </summary>
        public string GetRemoteSystemName(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 3)
                return null;
            if (!((path[0] == '\\' && path[1] == '\\') || (path[0] == '/' && path[1] == '/')))
                return null;
            string rest = path.Substring(2);
            int end = rest.IndexOfAny(new[] { '\\', '/' });
            string name = end < 0 ? rest : rest.Substring(0, end);
            return name.Length == 0 ? null : name;
        }
    }
}
