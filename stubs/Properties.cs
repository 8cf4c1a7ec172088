// Stand-ins' assembly settings: only the tests see their internal members, such as the store's MarkPaid.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
