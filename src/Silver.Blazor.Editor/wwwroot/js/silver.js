// Browser helpers called through ISilverJsHandler.
window.silverJs = {
    getCookie: function (name) {
        var prefix = encodeURIComponent(name) + "=";
        var parts = document.cookie.split(";");
        for (var i = 0; i < parts.length; i++) {
            var c = parts[i].trim();
            if (c.indexOf(prefix) === 0) return decodeURIComponent(c.substring(prefix.length));
        }
        return "";
    },
    setCookie: function (name, value) {
        document.cookie = encodeURIComponent(name) + "=" + encodeURIComponent(value || "") + "; path=/; max-age=31536000; SameSite=Lax";
    },
    scrollIntoView: function (id) {
        var e = document.getElementById(id);
        if (e) e.scrollIntoView({ block: "nearest" });
    }
};
