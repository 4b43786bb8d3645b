// Stand-in for the Syncfusion context menu's right-click hook, written from this project's callers:
// reports a right-click on an element matching the selector to .NET (OpenMenu) instead of the browser menu.
export function attach(selector, menu) {
    // "#id" with an id that is no CSS identifier (a Guid may start with a digit) is matched as [id="..."].
    const match = el => {
        const id = /^#([^\s.#\[>:]+)$/.exec(selector || '');
        try { return el.closest(id ? `[id="${id[1]}"]` : selector); } catch { return null; }
    };
    const onContextMenu = e => {
        if (selector && e.target instanceof Element && match(e.target)) {
            e.preventDefault();
            menu.invokeMethodAsync('OpenMenu', e.clientX, e.clientY);
        }
    };
    document.addEventListener('contextmenu', onContextMenu);
    return {
        set: s => { selector = s; },
        dispose: () => document.removeEventListener('contextmenu', onContextMenu)
    };
}
