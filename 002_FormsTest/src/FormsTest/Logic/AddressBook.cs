namespace FormsTest.Logic
{
    /// <summary>
    /// Web addresses of the product.
    /// </summary>
    public static class AddressBook
    {
        /// <summary>The product's home page, as the About tab links it.</summary>
        public static string TorsaRioUrlHttp = "http://www.torsario.example/";
    }
}
