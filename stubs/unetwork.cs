// Stand-in for the unetwork namespace that fishka.cs imports; nothing of it is used (a namespace needs a type to exist).
namespace unetwork { class none { } }
