namespace Discord_跑馬燈.My
{
    /// <summary>
    /// Default instances of the forms, as Visual Basic's My.Forms gives them: a new one once the
    /// old one is disposed.
    /// </summary>
    internal static class MyProject
    {
        internal static class Forms
        {
            private static Form1 form1;
            private static Form2 form2;

            internal static Form1 Form1
            {
                get
                {
                    if (form1 == null || form1.IsDisposed) form1 = new Form1();
                    return form1;
                }
            }

            internal static Form2 Form2
            {
                get
                {
                    if (form2 == null || form2.IsDisposed) form2 = new Form2();
                    return form2;
                }
            }
        }
    }
}
