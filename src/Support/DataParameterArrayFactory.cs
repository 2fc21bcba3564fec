using System.Data;

namespace Support {
    public static class DataParameterArrayFactory {
        public static IDataParameter[] CreateDataParameterArray(int length) {
            return new IDataParameter[length];
        }
    }
}
