// The namespaces some views import (using UI; using UI.OutGame;): the classes they use from
// there (ListView and the views) are declared in the global namespace, so these stay empty.
namespace UI.OutGame
{
}
