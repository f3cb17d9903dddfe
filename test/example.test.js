const test = require("node:test");
const assert = require("node:assert");
const { chromium } = require("playwright-core");

const page = "http://127.0.0.1:8080/Default.aspx";
const server = require("node:child_process").spawn(`${__dirname}/../example/run`, { detached: true });
let browser;
test.after(() => process.kill(-server.pid) && browser?.close());
test.before(async () => {
    for (let tries = 0; tries < 99 && !await fetch(page).then(r => r.ok, () => false); tries++)
        await new Promise(resolve => setTimeout(resolve, 500));
});

test("the page renders the control and registers it once, after its scripts", async () => {
    const html = await (await fetch(page)).text();
    assert.match(html, /<div id="flex" style="width:400px;height:290px">\s*<div id="flex_object">\s*<p>Flash Player is needed to show this movie.<\/p>/);
    const marks = ["var Gaia =", "root.flashembed =", "RiaWebControls.FlexContainer = ", 'Gaia.controls["flex"]=new RiaWebControls.FlexContainer("flex",{"name":"flex",' +
        '"flexSrc":"movie.swf","showFlashMenu":false,"width":"400px","height":"290px","cfg":{"config":{"containerId":"flex","state":"started","initialData":"hello"}},});'];
    assert.deepStrictEqual(marks.map(mark => html.split(mark).length), [2, 2, 2, 2]);
    assert.ok(marks.every((mark, i) => !i || html.indexOf(mark) > html.indexOf(marks[i - 1])));
});

test("the movie is embedded and its objects come back from the server", { timeout: 30000 }, async () => {
    browser = await chromium.launch({ executablePath: "/usr/bin/chromium", args: ["--no-sandbox", "--disable-gpu",
        "--disable-background-networking", "--disable-component-update", "--disable-sync", "--no-first-run"] });
    const tab = await browser.newPage();
    // Flash Player, for flashembed.
    await tab.addInitScript(() => Object.defineProperty(navigator, "plugins", { value: { "Shockwave Flash": { description: "Shockwave Flash 32.0 r0" } } }));
    await tab.goto(page);
    assert.deepStrictEqual(await tab.$eval("#flex_object > #flex_movie", o => [o.data, o.width, o.height, o.children.menu.value, o.children.flashvars.value]),
        [new URL("movie.swf", page).href, "400px", "290px", "false", "config=" + encodeURIComponent('{"containerId":"flex","state":"started","initialData":"hello"}')]);
    const relay = json => tab.evaluate(json => new Promise(resolve => {
        document.getElementById("flex_movie").flexCallObject = resolve;
        RiaWebControls.FlexContainer.containerCallObject("flex", json);
    }), JSON.stringify(json)).then(JSON.parse);
    const sent = { s: "a \"b\" </p>", n: 1.5, t: true, f: false, z: null, a: [1, "c", { d: [] }], o: { e: {} } };
    assert.deepStrictEqual(await relay(sent), { ...sent, state: "started" });
    assert.deepStrictEqual(await relay({ state: "own" }), { state: "own" });
});
